/*
 * Wraps a Java Payment object so C# code can build a payment request. The public constructor
 * creates the Java object, and each property forwards to its Java getter or setter on that
 * object's handle. Method IDs are looked up on first use and cached in static fields shared by all
 * instances, and the Java class handle is cached the same way. Strings cross as temporary Java
 * strings, while ProductPrice is already a Java BigDecimal and is passed as it is.
 */
using System;
using Android.Runtime;

namespace DK.Pelleren.Mobilepay.Sdk.Model {

	/// <summary>
	/// The payment request handed to MobilePay.CreatePaymentIntent. Each property reads and writes
	/// the Java object's field through its getter and setter.
	/// </summary>
	[global::Android.Runtime.Register ("dk/pelleren/mobilepay/sdk/model/Payment", DoNotGenerateAcw=true)]
	public sealed class Payment : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/model/Payment", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (Payment); }
		}

		internal Payment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public Payment () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// StartCreateInstance yields a local reference to the new Java object, and SetHandle
			// takes it over through TransferLocalRef. FinishCreateInstance then runs the
			// no-argument Java constructor on that object.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}

		static IntPtr id_getBulkRef;
		static IntPtr id_setBulkRef_Ljava_lang_String_;
		public string BulkRef {
			[Register ("getBulkRef", "()Ljava/lang/String;", "")]
			get {
				if (id_getBulkRef == IntPtr.Zero)
					id_getBulkRef = JNIEnv.GetMethodID (class_ref, "getBulkRef", "()Ljava/lang/String;");
				// GetString copies the text and then frees the Java string's local reference.
				// OrderId's getter does the same.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getBulkRef), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setBulkRef", "(Ljava/lang/String;)V", "")]
			set {
				if (id_setBulkRef_Ljava_lang_String_ == IntPtr.Zero)
					id_setBulkRef_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setBulkRef", "(Ljava/lang/String;)V");
				// NewString makes a local Java reference. The finally block deletes it even when
				// the Java setter throws, so repeated sets do not pile up local references.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.CallVoidMethod (Handle, id_setBulkRef_Ljava_lang_String_, new JValue (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static IntPtr id_getOrderId;
		static IntPtr id_setOrderId_Ljava_lang_String_;
		public string OrderId {
			[Register ("getOrderId", "()Ljava/lang/String;", "")]
			get {
				if (id_getOrderId == IntPtr.Zero)
					id_getOrderId = JNIEnv.GetMethodID (class_ref, "getOrderId", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getOrderId), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setOrderId", "(Ljava/lang/String;)V", "")]
			set {
				if (id_setOrderId_Ljava_lang_String_ == IntPtr.Zero)
					id_setOrderId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setOrderId", "(Ljava/lang/String;)V");
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JNIEnv.CallVoidMethod (Handle, id_setOrderId_Ljava_lang_String_, new JValue (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static IntPtr id_getProductPrice;
		static IntPtr id_setProductPrice_Ljava_math_BigDecimal_;
		public global::Java.Math.BigDecimal ProductPrice {
			[Register ("getProductPrice", "()Ljava/math/BigDecimal;", "")]
			get {
				if (id_getProductPrice == IntPtr.Zero)
					id_getProductPrice = JNIEnv.GetMethodID (class_ref, "getProductPrice", "()Ljava/math/BigDecimal;");
				// GetObject returns the managed wrapper for the Java BigDecimal and takes over the
				// local reference.
				return global::Java.Lang.Object.GetObject<global::Java.Math.BigDecimal> (JNIEnv.CallObjectMethod (Handle, id_getProductPrice), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setProductPrice", "(Ljava/math/BigDecimal;)V", "")]
			set {
				if (id_setProductPrice_Ljava_math_BigDecimal_ == IntPtr.Zero)
					id_setProductPrice_Ljava_math_BigDecimal_ = JNIEnv.GetMethodID (class_ref, "setProductPrice", "(Ljava/math/BigDecimal;)V");
				// No conversion or cleanup is needed here: the value is already a Java object
				// wrapper, and JValue passes its existing handle.
				JNIEnv.CallVoidMethod (Handle, id_setProductPrice_Ljava_math_BigDecimal_, new JValue (value));
			}
		}
	}
}
