/*
 * Picks a photo from the library or takes one, handing its stream to a callback; IsCameraAvailable
 * reports whether taking one is possible.
 */
using System;
using System.IO;

namespace QUAVOVEL.Media
{								 
	public interface IGMMediaPicker
	{
		void BeginPickPhotoFromLibrary(Action<Stream> callback);

		void BeginTakePhoto(Action<Stream> callback);

		bool IsCameraAvailable { get; }

		void SetImageSelectedCallback(Action<Stream> callback);
	}
}
