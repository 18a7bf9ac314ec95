namespace QUAVOVEL.Maps
{
    /// <summary>
    /// Map marker drawn with its own image (ImageName).
    /// </summary>
    public class GMCustomImageAnnotation : GMAnnotation
    {
        public GMCustomImageAnnotation()
        {
            this.Tag = CustomImageTag;
        }
    }
}
