// Stand-in for the Xamarin "GCM Client" component (Gcm.Client): Google Cloud Messaging registration.
// This device has no Google Play services, so the device check fails as it does on such a phone.
using System;
using global::Android.App;
using global::Android.Content;

// A namespace exists for other assemblies only through a type in it.
namespace Gcm { sealed class NamespaceMarker { } }

namespace Gcm.Client
{
	public static class GcmClient
	{
		public static void CheckDevice(Context context)
		{
			throw new InvalidOperationException("Device does not have package com.google.android.gsf");
		}

		public static void CheckManifest(Context context)
		{
		}

		public static void Register(Context context, params string[] senderIds)
		{
			CheckDevice(context);
		}
	}

	public abstract class GcmServiceBase : IntentService
	{
		protected GcmServiceBase(params string[] senderIds)
		{
		}

		protected abstract void OnRegistered(Context context, string registrationId);

		protected abstract void OnUnRegistered(Context context, string registrationId);

		protected abstract void OnMessage(Context context, Intent intent);

		protected abstract void OnError(Context context, string errorId);

		protected virtual bool OnRecoverableError(Context context, string errorId)
		{
			return true;
		}
	}
}
