/*
 * Wraps a Java FailureResult object for C#. Each property looks up its Java getter's method ID on
 * first use, caches it in a static field shared by all instances, and calls it on this object's
 * handle. The Java class handle is found once through class_ref and reused. Instances come from
 * existing Java objects through the internal handle constructor, and C# code only reads them.
 */
using System;
using Android.Runtime;

namespace DK.Pelleren.Mobilepay.Sdk.Model {

	/// <summary>
	/// Passed to IResultCallback.OnFailure: one of the MobilePay.ErrorResultCode*
	/// values, and MobilePay's message. Read only; MobilePay fills it in.
	/// </summary>
	[global::Android.Runtime.Register ("dk/pelleren/mobilepay/sdk/model/FailureResult", DoNotGenerateAcw=true)]
	public sealed class FailureResult : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/model/FailureResult", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (FailureResult); }
		}

		internal FailureResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_getErrorCode;
		public int ErrorCode {
			[Register ("getErrorCode", "()I", "")]
			get {
				if (id_getErrorCode == IntPtr.Zero)
					id_getErrorCode = JNIEnv.GetMethodID (class_ref, "getErrorCode", "()I");
				return JNIEnv.CallIntMethod (Handle, id_getErrorCode);
			}
		}

		static IntPtr id_getErrorMessage;
		public string ErrorMessage {
			[Register ("getErrorMessage", "()Ljava/lang/String;", "")]
			get {
				if (id_getErrorMessage == IntPtr.Zero)
					id_getErrorMessage = JNIEnv.GetMethodID (class_ref, "getErrorMessage", "()Ljava/lang/String;");
				// TransferLocalRef lets GetString release the Java string's local reference once
				// the text has been copied into a C# string.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getErrorMessage), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
