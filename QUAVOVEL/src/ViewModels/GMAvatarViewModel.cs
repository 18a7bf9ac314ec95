/*
 * Holds an avatar picture and a numeric rank for binding, and turns the rank into one of four rank
 * images looked up from static resources. Changing the rank raises change notices for both the
 * rank and its image, and a new instance starts with no rank image.
 */
using QUAVOVEL.Resources;

using Xamarin.Forms;

namespace QUAVOVEL.ViewModels
{
    public class GMAvatarViewModel : GMBaseViewModel
    {
        #region Private fields

        ImageSource avatarImage;
        int userRank;

        #endregion

        #region Public properties

        public ImageSource AvatarImage
        {
            get
            {
                if (avatarImage == null)
                    return null;
                else
                    return avatarImage;
            }
            set
            {
                if (avatarImage != value)
                {
                    avatarImage = value;
                    NotifyPropertyChanged(nameof(AvatarImage));
                }
            }
        }

        public int UserRank
        {
            get { return userRank;}
            set
            {
                if (userRank != value)
                {
                    userRank = value;
                    NotifyPropertyChanged(nameof(UserRank));
                    // RankImage has no field or setter of its own, so bindings refresh it only
                    // because of this extra notice.
                    NotifyPropertyChanged(nameof(RankImage));
                }
            }
        }

        public ImageSource RankImage
        {
            get 
            { 
                // Negative ranks give no image, and 0, 1 and 2 each have their own resource key.
                // Every rank of 3 or more falls through to the last key, so rank 7 shows the same
                // image as rank 3. The resource string becomes an ImageSource through
                // Xamarin.Forms' implicit conversion.
                if(UserRank < 0)
                    return null;
                if(UserRank == 0)
                    return ResourceHelper.GetStaticResource<string>("UserRank0ImageSource");
                if(UserRank == 1)
                    return ResourceHelper.GetStaticResource<string>("UserRank1ImageSource");
                if(UserRank == 2)
                    return ResourceHelper.GetStaticResource<string>("UserRank2ImageSource");
                            
                return ResourceHelper.GetStaticResource<string>("UserRank3ImageSource");
            }
        }
        #endregion



        public GMAvatarViewModel()
        {
            // -1 is below every rank that has an image, so RankImage returns null until UserRank
            // is set.
            userRank = -1;
        }
    }
}
