using System;
using Xamarin.Forms;
using QUAVOVEL.Core;

namespace QUAVOVEL.Resources
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Returns the entry as is when its type matches exactly, or unwraps an OnPlatform value
        /// into the platform value.
        /// </summary>
        static TResource GetResourceFromDictionary<TResource>(ResourceDictionary dictionary, string key)
        {
            var obj = dictionary[key];
            if (obj.GetType() == typeof(TResource))
            {
                return (TResource)obj;
            }
            if (obj.GetType() == typeof(OnPlatform<TResource>))
            {
                return (TResource)(OnPlatform<TResource>)obj;
            }
            // Any other type is cast directly and throws if it does not convert.
            return (TResource)obj;
        }

        /// <summary>
        /// Gets the static resource, the non visual page way. Pass the view and the resource key and you'll be returned a resource.
        /// </summary>
        /// <returns>The resource.</returns>
        /// <param name="key">The resource key</param>
        /// <param name="element">Element.</param>
        public static TResource GetStaticResource<TResource>(string key, VisualElement element = null) 
        {
            // With no element and no app instance there is nowhere to look, so this fails early.
            if (element == null && App.CurrentInstance == null)
            {
                throw new NullReferenceException("Current app instance is null");
            }
            // The element's own resources take precedence over application resources.
            if (element != null && element.Resources != null && element.Resources.ContainsKey(key))
            {
                return GetResourceFromDictionary<TResource>(element.Resources, key);
            }
            // When an element is given but the app instance is null, this line throws on the null
            // instance.
            if (App.CurrentInstance.Resources != null && App.CurrentInstance.Resources.ContainsKey(key))
            {
                return GetResourceFromDictionary<TResource>(App.CurrentInstance.Resources, key);
            }
            // A key found in neither place gives the type's default value instead of an error.
            return default(TResource);
        }
    }
}
