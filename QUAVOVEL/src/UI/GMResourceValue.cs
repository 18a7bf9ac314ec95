using QUAVOVEL.Resources;

namespace QUAVOVEL.UI
{
	/// <summary>
	/// An application resource read once, on first use or on Cache(), and then kept.
	/// </summary>
	public class GMResourceValue<T>
	{
		readonly string resourceKey;
		T value;
		bool isCached;

		public GMResourceValue(string resourceKey)
		{
			this.resourceKey = resourceKey;
		}

		public void Cache()
		{
			value = ResourceHelper.GetStaticResource<T>(resourceKey);
			isCached = true;
		}

		public T Value
		{
			get
			{
				if (!isCached)
					Cache();
				return value;
			}
		}

		public static implicit operator T(GMResourceValue<T> resource)
		{
			return resource == null ? default(T) : resource.Value;
		}
	}
}
