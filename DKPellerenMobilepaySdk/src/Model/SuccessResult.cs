/*
 * Wraps the Java SuccessResult that MobilePay produces and exposes its fields as read-only C#
 * properties. Each getter finds its Java method ID on first call, keeps it in a static field
 * shared by all instances, and calls it on this object's handle. The Java class handle is cached
 * the same way through class_ref. Instances come from existing Java objects through the internal
 * handle constructor.
 */
using System;
using Android.Runtime;

namespace DK.Pelleren.Mobilepay.Sdk.Model {

	/// <summary>
	/// Receipt passed to IResultCallback.OnSuccess: which order was paid, by which transaction, the
	/// amount taken and the signature over it. Read only; MobilePay fills it in.
	/// </summary>
	[global::Android.Runtime.Register ("dk/pelleren/mobilepay/sdk/model/SuccessResult", DoNotGenerateAcw=true)]
	public sealed class SuccessResult : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/model/SuccessResult", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (SuccessResult); }
		}

		/// <summary>
		/// Binds this wrapper to a Java object that already exists. The transfer argument says
		/// whether the wrapper takes over the given reference.
		/// </summary>
		internal SuccessResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_getOrderId;
		public string OrderId {
			[Register ("getOrderId", "()Ljava/lang/String;", "")]
			get {
				if (id_getOrderId == IntPtr.Zero)
					id_getOrderId = JNIEnv.GetMethodID (class_ref, "getOrderId", "()Ljava/lang/String;");
				// Each string getter hands the Java string's local reference to GetString, which
				// frees it after copying the text.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getOrderId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getSignature;
		public string Signature {
			[Register ("getSignature", "()Ljava/lang/String;", "")]
			get {
				if (id_getSignature == IntPtr.Zero)
					id_getSignature = JNIEnv.GetMethodID (class_ref, "getSignature", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getSignature), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getTakenAmount;
		public global::Java.Math.BigDecimal TakenAmount {
			[Register ("getTakenAmount", "()Ljava/math/BigDecimal;", "")]
			get {
				if (id_getTakenAmount == IntPtr.Zero)
					id_getTakenAmount = JNIEnv.GetMethodID (class_ref, "getTakenAmount", "()Ljava/math/BigDecimal;");
				// TakenAmount stays a Java BigDecimal wrapper and is not converted to a C#
				// decimal. GetObject takes over the local reference.
				return global::Java.Lang.Object.GetObject<global::Java.Math.BigDecimal> (JNIEnv.CallObjectMethod (Handle, id_getTakenAmount), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getTransactionId;
		public string TransactionId {
			[Register ("getTransactionId", "()Ljava/lang/String;", "")]
			get {
				if (id_getTransactionId == IntPtr.Zero)
					id_getTransactionId = JNIEnv.GetMethodID (class_ref, "getTransactionId", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getTransactionId), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
