/*
 * Resizes an image to a width and height, optionally fixing its orientation; byte input returns
 * bytes, while stream or file path input returns a stream.
 */
using System.IO;

namespace QUAVOVEL.Media
{
	public interface IImageResizer
	{
		byte[] ResizeImage(byte[] imageData, float width, float height, bool fixOrientation);
		Stream ResizeImage (Stream imageDataStream, float width, float height, bool fixOrientation);
		Stream ResizeImage (string filePath, float width, float height, bool fixOrientation);
	}
}
