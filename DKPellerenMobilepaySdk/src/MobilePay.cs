/*
 * Exposes a Java SDK object to C# through JNI. Every property and method looks up its Java method
 * ID once, caches it in a static field, and calls Java through the object's Handle. Calls take one
 * of two paths: an exact MobilePay instance calls Java virtually, while a managed subclass calls
 * MobilePay's own Java code non-virtually. Calls from Java go the other way: each Register
 * attribute names a Get...Handler that builds and caches a delegate to an n_ method, which unwraps
 * the JNI arguments, calls the managed member so overrides run, and converts the result back.
 * Strings and byte arrays become temporary Java local references that are released in finally
 * blocks, and byte arrays are copied back after the call.
 */
using System;
using Android.Content;
using Android.Runtime;
using Java.Security.Cert;

namespace DK.Pelleren.Mobilepay.Sdk {
	[Register ("dk/pelleren/mobilepay/sdk/MobilePay", DoNotGenerateAcw = true)]
	public partial class MobilePay : Java.Lang.Object {
		/// <summary>
		/// Class reference cached by JNIEnv.FindClass on the first read of class_ref; it is zero
		/// until then and is reused afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Method ID of the no-argument Java constructor, looked up only when an exact MobilePay is
		/// constructed.
		/// </summary>
		static IntPtr id_ctor;
		/// <summary>
		/// Each cb_ field holds the delegate its Get...Handler builds on first request and keeps
		/// for the life of the process, so every call arriving from Java reuses one delegate.
		/// </summary>
		static Delegate cb_getCaptureType;
		static Delegate cb_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_;
		/// <summary>
		/// Each id_ field starts at zero and is filled by the first managed call of its member. Two
		/// threads racing there both store the same ID, so the worst case is a repeated lookup.
		/// </summary>
		static IntPtr id_getCaptureType;
		static IntPtr id_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_;
		static Delegate cb_hasActivePayment;
		static IntPtr id_hasActivePayment;
		/// <summary>
		/// Static-method ID used by Instance, found with GetStaticMethodID rather than GetMethodID
		/// because getInstance belongs to the class, not to an object.
		/// </summary>
		static IntPtr id_getInstance;
		static Delegate cb_isInstantCapture;
		static Delegate cb_setInstantCapture_Z;
		static IntPtr id_isInstantCapture;
		static IntPtr id_setInstantCapture_Z;
		static Delegate cb_getPackageName;
		static Delegate cb_setPackageName_Ljava_lang_String_;
		static IntPtr id_getPackageName;
		static IntPtr id_setPackageName_Ljava_lang_String_;
		static Delegate cb_getReturnSeconds;
		static Delegate cb_setReturnSeconds_I;
		static IntPtr id_getReturnSeconds;
		static IntPtr id_setReturnSeconds_I;
		static Delegate cb_getSDKVersion;
		static IntPtr id_getSDKVersion;
		static Delegate cb_getSDKVersionCode;
		static IntPtr id_getSDKVersionCode;
		static Delegate cb_getSignatureVersion;
		static IntPtr id_getSignatureVersion;
		static Delegate cb_getTimeoutSeconds;
		static Delegate cb_setTimeoutSeconds_I;
		static IntPtr id_getTimeoutSeconds;
		static IntPtr id_setTimeoutSeconds_I;
		static Delegate cb_createDownloadMobilePayIntent_Landroid_content_Context_;
		static IntPtr id_createDownloadMobilePayIntent_Landroid_content_Context_;
		static Delegate cb_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_;
		static IntPtr id_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_;
		static Delegate cb_getCertificate;
		static IntPtr id_getCertificate;
		static Delegate cb_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_;
		static IntPtr id_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_;
		/// <summary>
		/// The suffixes follow the JNI signature of each init overload: L...; marks an object
		/// parameter, arrayB marks a byte[]. Each of the four overloads therefore has its own
		/// delegate and method ID.
		/// </summary>
		static Delegate cb_init_Ljava_lang_String_;
		static IntPtr id_init_Ljava_lang_String_;
		static Delegate cb_init_Ljava_lang_String_arrayB;
		static IntPtr id_init_Ljava_lang_String_arrayB;
		static Delegate cb_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_;
		static IntPtr id_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_;
		static Delegate cb_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_;
		static IntPtr id_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_;
		static Delegate cb_isMobilePayInstalled_Landroid_content_Context_;
		static IntPtr id_isMobilePayInstalled_Landroid_content_Context_;
		static Delegate cb_setCertificate_arrayB;
		static IntPtr id_setCertificate_arrayB;

		/// <summary>
		/// Wraps an existing Java object. transfer tells the base class whether this wrapper takes
		/// over the JNI reference it is given or leaves it with the caller.
		/// </summary>
		protected MobilePay (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
		}

		/// <summary>
		/// Creates a new Java object. Passing IntPtr.Zero to the base leaves Handle empty, so the
		/// body can fill it in.
		/// </summary>
		[Register (".ctor", "()V", "")]
		protected MobilePay () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			// A handle is already set when the Java side created the object first and is now
			// building its managed peer. Making a second Java object here would break that
			// pairing.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass has its own Java peer type, so the Java object is created from
			// GetType(). Creating a plain MobilePay instead would drop the subclass's overrides on
			// the Java side.
			if (GetType () != typeof (MobilePay)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}

			// Exact MobilePay: the constructor ID is fetched once and the instance is built from
			// class_ref. StartCreateInstance allocates the object and hands its local reference to
			// SetHandle, then FinishCreateInstance runs the Java constructor on it.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}

		/// <summary>
		/// Every method-ID lookup below goes through this property, so the Java class is resolved
		/// at most once and then served from java_class_handle.
		/// </summary>
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/MobilePay", ref java_class_handle); }
		}

		/// <summary>
		/// Together with ThresholdType, this marks the class that this binding describes. Each
		/// member compares GetType() with ThresholdType to choose between a virtual and a
		/// non-virtual Java call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (MobilePay); }
		}

		/// <summary>
		/// The runtime finds this method by the name in the getter's Register attribute when a
		/// managed subclass overrides CaptureType. The delegate is created once and wraps
		/// n_GetCaptureType for calls arriving from Java. Every other Get...Handler below follows
		/// this same pattern.
		/// </summary>
		static Delegate GetGetCaptureTypeHandler () {
			if (cb_getCaptureType == null)
				cb_getCaptureType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCaptureType);
			return cb_getCaptureType;
		}

		/// <summary>
		/// Entry point for calls from Java. It finds the managed object for the Java this with
		/// DoNotTransfer, because that reference belongs to the caller. It then reads the property,
		/// which runs any override, and returns a new local reference for Java to own.
		/// </summary>
		static IntPtr n_GetCaptureType (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.CaptureType);
		}

		/// <summary>
		/// Action&lt;IntPtr, IntPtr, IntPtr&gt; matches the setter's JNI shape: environment
		/// pointer, this reference, argument reference, and no result.
		/// </summary>
		static Delegate GetSetCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_Handler () {
			if (cb_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_ == null)
				cb_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_);
			return cb_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_;
		}

		/// <summary>
		/// The incoming CaptureType reference is wrapped without taking ownership and assigned
		/// through the managed setter, so an override of the setter also sees calls made from Java.
		/// </summary>
		static void n_SetCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			CaptureType p0 = Java.Lang.Object.GetObject<CaptureType> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.CaptureType = p0;
		}

		/// <summary>
		/// A CaptureType object held by the Java instance. The getter wraps the returned local
		/// reference with TransferLocalRef, so the new wrapper releases it.
		/// </summary>
		public virtual CaptureType CaptureType {
			[Register ("getCaptureType", "()Ldk/pelleren/mobilepay/sdk/CaptureType;", "GetGetCaptureTypeHandler")]
			get {
				if (id_getCaptureType == IntPtr.Zero)
					id_getCaptureType = JNIEnv.GetMethodID (class_ref, "getCaptureType", "()Ldk/pelleren/mobilepay/sdk/CaptureType;");
				// An exact MobilePay makes a virtual call. A subclass calls MobilePay's Java
				// method non-virtually, because its Java peer routes getCaptureType back to the
				// managed override. For example, Sub.CaptureType => base.CaptureType lands here
				// with GetType() == Sub. A virtual call would re-enter Sub's override and loop, so
				// the second branch runs the base Java code instead.
				if (GetType () == ThresholdType)
					return Java.Lang.Object.GetObject<CaptureType> (JNIEnv.CallObjectMethod (Handle, id_getCaptureType), JniHandleOwnership.TransferLocalRef);
				// Unlike the cached first branch, this path looks up the method ID on every call.
				return Java.Lang.Object.GetObject<CaptureType> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCaptureType", "()Ldk/pelleren/mobilepay/sdk/CaptureType;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setCaptureType", "(Ldk/pelleren/mobilepay/sdk/CaptureType;)V", "GetSetCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_Handler")]
			set {
				if (id_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_ == IntPtr.Zero)
					id_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_ = JNIEnv.GetMethodID (class_ref, "setCaptureType", "(Ldk/pelleren/mobilepay/sdk/CaptureType;)V");
				// JValue carries the Java handle of the CaptureType wrapper, so Java receives that
				// same object and not a copy.
				JValue[] args = new JValue[] { new JValue (value) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setCaptureType_Ldk_pelleren_mobilepay_sdk_CaptureType_, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setCaptureType", "(Ldk/pelleren/mobilepay/sdk/CaptureType;)V"), args);
			}
		}

		/// <summary>
		/// Func&lt;IntPtr, IntPtr, bool&gt; mirrors the ()Z signature: environment pointer and this
		/// reference in, JNI boolean out.
		/// </summary>
		static Delegate GetHasActivePaymentHandler () {
			if (cb_hasActivePayment == null)
				cb_hasActivePayment = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasActivePayment);
			return cb_hasActivePayment;
		}

		static bool n_HasActivePayment (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasActivePayment;
		}

		/// <summary>
		/// Only a getter is bound, so the value is read-only from C#, and n_HasActivePayment only
		/// reads it.
		/// </summary>
		public virtual bool HasActivePayment {
			[Register ("hasActivePayment", "()Z", "GetHasActivePaymentHandler")]
			get {
				if (id_hasActivePayment == IntPtr.Zero)
					id_hasActivePayment = JNIEnv.GetMethodID (class_ref, "hasActivePayment", "()Z");
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_hasActivePayment);
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasActivePayment", "()Z"));
			}
		}

		/// <summary>
		/// Calls the static Java getInstance on every read. GetObject returns the managed wrapper
		/// for the returned object, reusing an existing peer when the object already has one. A
		/// static call cannot be overridden, so there is no ThresholdType check and no non-virtual
		/// branch.
		/// </summary>
		public static MobilePay Instance {
			[Register ("getInstance", "()Ldk/pelleren/mobilepay/sdk/MobilePay;", "GetGetInstanceHandler")]
			get {
				if (id_getInstance == IntPtr.Zero)
					id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Ldk/pelleren/mobilepay/sdk/MobilePay;");
				return Java.Lang.Object.GetObject<MobilePay> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Used when a subclass overrides the InstantCapture getter; the delegate returns a JNI
		/// boolean.
		/// </summary>
		static Delegate GetIsInstantCaptureHandler () {
			if (cb_isInstantCapture == null)
				cb_isInstantCapture = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsInstantCapture);
			return cb_isInstantCapture;
		}

		static bool n_IsInstantCapture (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.InstantCapture;
		}

		/// <summary>
		/// Pairs with n_SetInstantCapture_Z below, whose bool argument matches the Z in the Java
		/// signature.
		/// </summary>
		static Delegate GetSetInstantCapture_ZHandler () {
			if (cb_setInstantCapture_Z == null)
				cb_setInstantCapture_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetInstantCapture_Z);
			return cb_setInstantCapture_Z;
		}

		static void n_SetInstantCapture_Z (IntPtr jnienv, IntPtr native__this, bool p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.InstantCapture = p0;
		}

		/// <summary>
		/// Marked obsolete, so every C# use of this property is flagged at build time. It still
		/// reads and writes the Java value exactly like the other settings.
		/// </summary>
		[Obsolete ("deprecated")]
		public virtual bool InstantCapture {
			[Register ("isInstantCapture", "()Z", "GetIsInstantCaptureHandler")]
			get {
				if (id_isInstantCapture == IntPtr.Zero)
					id_isInstantCapture = JNIEnv.GetMethodID (class_ref, "isInstantCapture", "()Z");
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isInstantCapture);
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isInstantCapture", "()Z"));
			}
			[Register ("setInstantCapture", "(Z)V", "GetSetInstantCapture_ZHandler")]
			set {
				if (id_setInstantCapture_Z == IntPtr.Zero)
					id_setInstantCapture_Z = JNIEnv.GetMethodID (class_ref, "setInstantCapture", "(Z)V");
				// The bool travels as a JNI boolean, matching the (Z)V signature looked up just
				// above.
				JValue[] args = new JValue[] { new JValue (value) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setInstantCapture_Z, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setInstantCapture", "(Z)V"), args);
			}
		}

		/// <summary>
		/// The delegate returns an IntPtr because Java expects a String reference, not a managed
		/// string.
		/// </summary>
		static Delegate GetGetPackageNameHandler () {
			if (cb_getPackageName == null)
				cb_getPackageName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPackageName);
			return cb_getPackageName;
		}

		/// <summary>
		/// Builds a new Java string from the managed value and returns it as a local reference. It
		/// is not deleted here, because the Java caller takes it over.
		/// </summary>
		static IntPtr n_GetPackageName (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.PackageName);
		}

		/// <summary>
		/// Used when a subclass overrides the PackageName setter.
		/// </summary>
		static Delegate GetSetPackageName_Ljava_lang_String_Handler () {
			if (cb_setPackageName_Ljava_lang_String_ == null)
				cb_setPackageName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPackageName_Ljava_lang_String_);
			return cb_setPackageName_Ljava_lang_String_;
		}

		static void n_SetPackageName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetString copies the Java text into a managed string and leaves the reference with
			// the caller (DoNotTransfer).
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PackageName = p0;
		}

		/// <summary>
		/// A string stored on the Java object. The getter copies the returned Java string into a
		/// managed one and frees its local reference (TransferLocalRef).
		/// </summary>
		public virtual string PackageName {
			[Register ("getPackageName", "()Ljava/lang/String;", "GetGetPackageNameHandler")]
			get {
				if (id_getPackageName == IntPtr.Zero)
					id_getPackageName = JNIEnv.GetMethodID (class_ref, "getPackageName", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getPackageName), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPackageName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setPackageName", "(Ljava/lang/String;)V", "GetSetPackageName_Ljava_lang_String_Handler")]
			set {
				if (id_setPackageName_Ljava_lang_String_ == IntPtr.Zero)
					id_setPackageName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPackageName", "(Ljava/lang/String;)V");
				// NewString makes a Java copy of value as a local reference. The finally block
				// deletes it whether the call returns or throws, so repeated sets do not build up
				// local references in the current JNI frame.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue[] args = new JValue[] { new JValue (native_value) };
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setPackageName_Ljava_lang_String_, args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPackageName", "(Ljava/lang/String;)V"), args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate GetGetReturnSecondsHandler () {
			if (cb_getReturnSeconds == null)
				cb_getReturnSeconds = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetReturnSeconds);
			return cb_getReturnSeconds;
		}

		/// <summary>
		/// Returns the managed value straight to Java; ints need no reference handling.
		/// </summary>
		static int n_GetReturnSeconds (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ReturnSeconds;
		}

		/// <summary>
		/// Used when a subclass overrides the ReturnSeconds setter.
		/// </summary>
		static Delegate GetSetReturnSeconds_IHandler () {
			if (cb_setReturnSeconds_I == null)
				cb_setReturnSeconds_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetReturnSeconds_I);
			return cb_setReturnSeconds_I;
		}

		static void n_SetReturnSeconds_I (IntPtr jnienv, IntPtr native__this, int p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ReturnSeconds = p0;
		}

		/// <summary>
		/// An int stored on the Java object. The value passes unchanged as a JNI int, and this
		/// binding checks no range, so zero or a negative number reaches Java as given.
		/// </summary>
		public virtual int ReturnSeconds {
			[Register ("getReturnSeconds", "()I", "GetGetReturnSecondsHandler")]
			get {
				if (id_getReturnSeconds == IntPtr.Zero)
					id_getReturnSeconds = JNIEnv.GetMethodID (class_ref, "getReturnSeconds", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getReturnSeconds);
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getReturnSeconds", "()I"));
			}
			[Register ("setReturnSeconds", "(I)V", "GetSetReturnSeconds_IHandler")]
			set {
				if (id_setReturnSeconds_I == IntPtr.Zero)
					id_setReturnSeconds_I = JNIEnv.GetMethodID (class_ref, "setReturnSeconds", "(I)V");
				JValue[] args = new JValue[] { new JValue (value) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setReturnSeconds_I, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setReturnSeconds", "(I)V"), args);
			}
		}

		/// <summary>
		/// Used when a subclass overrides the read-only SDKVersion getter.
		/// </summary>
		static Delegate GetGetSDKVersionHandler () {
			if (cb_getSDKVersion == null)
				cb_getSDKVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSDKVersion);
			return cb_getSDKVersion;
		}

		/// <summary>
		/// As with PackageName, the returned Java string is a new local reference owned by the Java
		/// caller.
		/// </summary>
		static IntPtr n_GetSDKVersion (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.SDKVersion);
		}

		/// <summary>
		/// A read-only string reported by the Java object; each read calls Java and copies the
		/// result into a new managed string.
		/// </summary>
		public virtual string SDKVersion {
			[Register ("getSDKVersion", "()Ljava/lang/String;", "GetGetSDKVersionHandler")]
			get {
				if (id_getSDKVersion == IntPtr.Zero)
					id_getSDKVersion = JNIEnv.GetMethodID (class_ref, "getSDKVersion", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getSDKVersion), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSDKVersion", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Used when a subclass overrides the read-only SDKVersionCode getter.
		/// </summary>
		static Delegate GetGetSDKVersionCodeHandler () {
			if (cb_getSDKVersionCode == null)
				cb_getSDKVersionCode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSDKVersionCode);
			return cb_getSDKVersionCode;
		}

		static int n_GetSDKVersionCode (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SDKVersionCode;
		}

		/// <summary>
		/// A read-only int reported by the Java object. Nothing is cached on the C# side, so every
		/// read goes to Java.
		/// </summary>
		public virtual int SDKVersionCode {
			[Register ("getSDKVersionCode", "()I", "GetGetSDKVersionCodeHandler")]
			get {
				if (id_getSDKVersionCode == IntPtr.Zero)
					id_getSDKVersionCode = JNIEnv.GetMethodID (class_ref, "getSDKVersionCode", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getSDKVersionCode);
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSDKVersionCode", "()I"));
			}
		}

		/// <summary>
		/// Used when a subclass overrides the read-only SignatureVersion getter.
		/// </summary>
		static Delegate GetGetSignatureVersionHandler () {
			if (cb_getSignatureVersion == null)
				cb_getSignatureVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetSignatureVersion);
			return cb_getSignatureVersion;
		}

		static int n_GetSignatureVersion (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.SignatureVersion;
		}

		/// <summary>
		/// A read-only int taken from Java on each read, with no setter bound.
		/// </summary>
		public virtual int SignatureVersion {
			[Register ("getSignatureVersion", "()I", "GetGetSignatureVersionHandler")]
			get {
				if (id_getSignatureVersion == IntPtr.Zero)
					id_getSignatureVersion = JNIEnv.GetMethodID (class_ref, "getSignatureVersion", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getSignatureVersion);
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getSignatureVersion", "()I"));
			}
		}

		/// <summary>
		/// Used when a subclass overrides the TimeoutSeconds getter.
		/// </summary>
		static Delegate GetGetTimeoutSecondsHandler () {
			if (cb_getTimeoutSeconds == null)
				cb_getTimeoutSeconds = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetTimeoutSeconds);
			return cb_getTimeoutSeconds;
		}

		static int n_GetTimeoutSeconds (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.TimeoutSeconds;
		}

		/// <summary>
		/// Used when a subclass overrides the TimeoutSeconds setter.
		/// </summary>
		static Delegate GetSetTimeoutSeconds_IHandler () {
			if (cb_setTimeoutSeconds_I == null)
				cb_setTimeoutSeconds_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTimeoutSeconds_I);
			return cb_setTimeoutSeconds_I;
		}

		static void n_SetTimeoutSeconds_I (IntPtr jnienv, IntPtr native__this, int p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.TimeoutSeconds = p0;
		}

		/// <summary>
		/// An int setting on the Java object, handled like ReturnSeconds: no range check here, and
		/// every read and write is a JNI call.
		/// </summary>
		public virtual int TimeoutSeconds {
			[Register ("getTimeoutSeconds", "()I", "GetGetTimeoutSecondsHandler")]
			get {
				if (id_getTimeoutSeconds == IntPtr.Zero)
					id_getTimeoutSeconds = JNIEnv.GetMethodID (class_ref, "getTimeoutSeconds", "()I");
				if (GetType () == ThresholdType)
					return JNIEnv.CallIntMethod (Handle, id_getTimeoutSeconds);
				return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getTimeoutSeconds", "()I"));
			}
			[Register ("setTimeoutSeconds", "(I)V", "GetSetTimeoutSeconds_IHandler")]
			set {
				if (id_setTimeoutSeconds_I == IntPtr.Zero)
					id_setTimeoutSeconds_I = JNIEnv.GetMethodID (class_ref, "setTimeoutSeconds", "(I)V");
				JValue[] args = new JValue[] { new JValue (value) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setTimeoutSeconds_I, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setTimeoutSeconds", "(I)V"), args);
			}
		}

		/// <summary>
		/// Func&lt;IntPtr, IntPtr, IntPtr, IntPtr&gt; matches one object argument and one object
		/// result: environment pointer, this reference, Context, Intent.
		/// </summary>
		static Delegate GetCreateDownloadMobilePayIntent_Landroid_content_Context_Handler () {
			if (cb_createDownloadMobilePayIntent_Landroid_content_Context_ == null)
				cb_createDownloadMobilePayIntent_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_CreateDownloadMobilePayIntent_Landroid_content_Context_);
			return cb_createDownloadMobilePayIntent_Landroid_content_Context_;
		}

		/// <summary>
		/// The Context from Java is wrapped without ownership. The Intent from the managed call
		/// goes back to Java as a new local reference.
		/// </summary>
		static IntPtr n_CreateDownloadMobilePayIntent_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Context p0 = Java.Lang.Object.GetObject<Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr result = JNIEnv.ToLocalJniHandle (__this.CreateDownloadMobilePayIntent (p0));
			return result;
		}

		/// <summary>
		/// The intent that opens the store page of the MobilePay app.
		/// </summary>
		[Register ("createDownloadMobilePayIntent", "(Landroid/content/Context;)Landroid/content/Intent;", "GetCreateDownloadMobilePayIntent_Landroid_content_Context_Handler")]
		public virtual Intent CreateDownloadMobilePayIntent (Context p0) {
			// The Context is passed to Java by handle. The returned Intent reference is wrapped
			// with TransferLocalRef, so the caller gets a managed Intent and the wrapper releases
			// the local reference.
			if (id_createDownloadMobilePayIntent_Landroid_content_Context_ == IntPtr.Zero)
				id_createDownloadMobilePayIntent_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "createDownloadMobilePayIntent", "(Landroid/content/Context;)Landroid/content/Intent;");
			JValue[] args = new JValue[] { new JValue (p0) };
			if (GetType () == ThresholdType)
				return Java.Lang.Object.GetObject<Intent> (JNIEnv.CallObjectMethod (Handle, id_createDownloadMobilePayIntent_Landroid_content_Context_, args), JniHandleOwnership.TransferLocalRef);
			return Java.Lang.Object.GetObject<Intent> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createDownloadMobilePayIntent", "(Landroid/content/Context;)Landroid/content/Intent;"), args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Used when a subclass overrides CreatePaymentIntent.
		/// </summary>
		static Delegate GetCreatePaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_Handler () {
			if (cb_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_ == null)
				cb_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_CreatePaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_);
			return cb_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_;
		}

		/// <summary>
		/// The Payment type comes from the Model namespace. Its Java reference is wrapped without
		/// taking ownership before the managed method runs.
		/// </summary>
		static IntPtr n_CreatePaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			DK.Pelleren.Mobilepay.Sdk.Model.Payment p0 = Java.Lang.Object.GetObject<DK.Pelleren.Mobilepay.Sdk.Model.Payment> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr result = JNIEnv.ToLocalJniHandle (__this.CreatePaymentIntent (p0));
			return result;
		}

		/// <summary>
		/// The intent that starts the payment in the MobilePay app; its answer comes back to the
		/// activity's OnActivityResult and goes to HandleResult.
		/// </summary>
		[Register ("createPaymentIntent", "(Ldk/pelleren/mobilepay/sdk/model/Payment;)Landroid/content/Intent;", "GetCreatePaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_Handler")]
		public virtual Intent CreatePaymentIntent (DK.Pelleren.Mobilepay.Sdk.Model.Payment p0) {
			// The Payment object is passed by handle, so Java reads the very object the caller
			// built. The returned Intent is wrapped the same way as in
			// CreateDownloadMobilePayIntent.
			if (id_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_ == IntPtr.Zero)
				id_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_ = JNIEnv.GetMethodID (class_ref, "createPaymentIntent", "(Ldk/pelleren/mobilepay/sdk/model/Payment;)Landroid/content/Intent;");
			JValue[] args = new JValue[] { new JValue (p0) };
			if (GetType () == ThresholdType)
				return Java.Lang.Object.GetObject<Intent> (JNIEnv.CallObjectMethod (Handle, id_createPaymentIntent_Ldk_pelleren_mobilepay_sdk_model_Payment_, args), JniHandleOwnership.TransferLocalRef);
			return Java.Lang.Object.GetObject<Intent> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "createPaymentIntent", "(Ldk/pelleren/mobilepay/sdk/model/Payment;)Landroid/content/Intent;"), args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// The delegate returns an IntPtr because the Java signature ()[B returns an array
		/// reference.
		/// </summary>
		static Delegate GetGetCertificateHandler () {
			if (cb_getCertificate == null)
				cb_getCertificate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCertificate);
			return cb_getCertificate;
		}

		/// <summary>
		/// NewArray copies the managed bytes into a fresh Java byte array, which is returned as a
		/// local reference. Changing the managed array later does not affect that Java copy.
		/// </summary>
		static IntPtr n_GetCertificate (IntPtr jnienv, IntPtr native__this) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.GetCertificate ());
		}

		/// <summary>
		/// GetArray copies the Java byte[] into a new managed array and releases the local
		/// reference. Editing the returned bytes therefore leaves the array held in Java unchanged.
		/// </summary>
		[Register ("getCertificate", "()[B", "GetGetCertificateHandler")]
		public virtual byte[] GetCertificate () {
			if (id_getCertificate == IntPtr.Zero)
				id_getCertificate = JNIEnv.GetMethodID (class_ref, "getCertificate", "()[B");
			if (GetType () == ThresholdType)
				return (byte[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (Handle, id_getCertificate), JniHandleOwnership.TransferLocalRef, typeof (byte));
			return (byte[]) JNIEnv.GetArray (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCertificate", "()[B")), JniHandleOwnership.TransferLocalRef, typeof (byte));
		}

		/// <summary>
		/// Action&lt;IntPtr, IntPtr, int, IntPtr, IntPtr&gt; matches
		/// (ILandroid/content/Intent;L...ResultCallback;)V: environment pointer, this reference,
		/// int, Intent, callback, and no result.
		/// </summary>
		static Delegate GetHandleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_Handler () {
			if (cb_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_ == null)
				cb_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr, IntPtr>) n_HandleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_);
			return cb_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_;
		}

		/// <summary>
		/// Java hands over an int and two references. The Intent and IResultCallback are wrapped
		/// without ownership, and the call goes through the managed method so overrides run.
		/// </summary>
		static void n_HandleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, IntPtr native_p2) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Intent p1 = Java.Lang.Object.GetObject<Intent> (native_p1, JniHandleOwnership.DoNotTransfer);
			IResultCallback p2 = Java.Lang.Object.GetObject<IResultCallback> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.HandleResult (p0, p1, p2);
		}

		/// <summary>
		/// Reads the payment app's answer (result code and data from OnActivityResult) and calls
		/// the matching OnSuccess, OnFailure or OnCancel of the callback.
		/// </summary>
		[Register ("handleResult", "(ILandroid/content/Intent;Ldk/pelleren/mobilepay/sdk/ResultCallback;)V", "GetHandleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_Handler")]
		public virtual void HandleResult (int p0, Intent p1, IResultCallback p2) {
			// Arguments are packed in the Java signature's order: int code, Intent, then callback.
			// The callback reaches Java through its Java handle.
			if (id_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_ == IntPtr.Zero)
				id_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_ = JNIEnv.GetMethodID (class_ref, "handleResult", "(ILandroid/content/Intent;Ldk/pelleren/mobilepay/sdk/ResultCallback;)V");
			JValue[] args = new JValue[] { new JValue (p0), new JValue (p1), new JValue (p2) };
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_handleResult_ILandroid_content_Intent_Ldk_pelleren_mobilepay_sdk_ResultCallback_, args);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "handleResult", "(ILandroid/content/Intent;Ldk/pelleren/mobilepay/sdk/ResultCallback;)V"), args);
		}

		/// <summary>
		/// Used when a subclass overrides the one-string Init.
		/// </summary>
		static Delegate GetInit_Ljava_lang_String_Handler () {
			if (cb_init_Ljava_lang_String_ == null)
				cb_init_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Init_Ljava_lang_String_);
			return cb_init_Ljava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string into a managed one without taking the reference, then runs the
		/// managed Init.
		/// </summary>
		static void n_Init_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Init (p0);
		}

		/// <summary>
		/// The overloads below also pass the certificate bytes and the country.
		/// </summary>
		[Register ("init", "(Ljava/lang/String;)V", "GetInit_Ljava_lang_String_Handler")]
		public virtual void Init (string p0) {
			// The string lives in Java only for the duration of this call. Its local reference is
			// deleted in finally, as in the PackageName setter.
			if (id_init_Ljava_lang_String_ == IntPtr.Zero)
				id_init_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "init", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue[] args = new JValue[] { new JValue (native_p0) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_init_Ljava_lang_String_, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "(Ljava/lang/String;)V"), args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Action&lt;IntPtr, IntPtr, IntPtr, IntPtr&gt; covers the string and byte[] references of
		/// (Ljava/lang/String;[B)V.
		/// </summary>
		static Delegate GetInit_Ljava_lang_String_arrayBHandler () {
			if (cb_init_Ljava_lang_String_arrayB == null)
				cb_init_Ljava_lang_String_arrayB = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Init_Ljava_lang_String_arrayB);
			return cb_init_Ljava_lang_String_arrayB;
		}

		/// <summary>
		/// GetArray copies the Java array into a managed byte[]. When the managed Init returns,
		/// CopyArray writes those bytes back into the Java array, so changes made by an override
		/// reach the Java caller. The copy back runs only when p1 is non-null.
		/// </summary>
		static void n_Init_Ljava_lang_String_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			byte[] p1 = (byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.Init (p0, p1);
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
		}

		/// <summary>
		/// The certificate bytes go to Java as a new array, and Java's changes are copied back.
		/// </summary>
		[Register ("init", "(Ljava/lang/String;[B)V", "GetInit_Ljava_lang_String_arrayBHandler")]
		public virtual void Init (string p0, byte[] p1) {
			// For example, p1 = {1, 2, 3} becomes a Java array of length 3; if Java overwrites it
			// with {0, 0, 0}, p1 reads {0, 0, 0} after the call. The string reference is always
			// deleted, but the array copy and delete run only for a non-null p1.
			if (id_init_Ljava_lang_String_arrayB == IntPtr.Zero)
				id_init_Ljava_lang_String_arrayB = JNIEnv.GetMethodID (class_ref, "init", "(Ljava/lang/String;[B)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			try {
				JValue[] args = new JValue[] { new JValue (native_p0), new JValue (native_p1) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_init_Ljava_lang_String_arrayB, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "(Ljava/lang/String;[B)V"), args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				// CopyArray must run before DeleteLocalRef, because the handle is invalid once
				// deleted. Since this runs in finally, p1 also receives whatever Java wrote before
				// a throw.
				if (p1 != null) {
					JNIEnv.CopyArray (native_p1, p1);
					JNIEnv.DeleteLocalRef (native_p1);
				}
			}
		}

		/// <summary>
		/// Used when a subclass overrides the three-argument Init.
		/// </summary>
		static Delegate GetInit_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_Handler () {
			if (cb_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_ == null)
				cb_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_);
			return cb_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_;
		}

		/// <summary>
		/// Combines the string, array and Country conversions of the neighbouring entry points; the
		/// Country is wrapped without ownership, and the array is copied back after the managed
		/// call.
		/// </summary>
		static void n_Init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			byte[] p1 = (byte[]) JNIEnv.GetArray (native_p1, JniHandleOwnership.DoNotTransfer, typeof (byte));
			Country p2 = Java.Lang.Object.GetObject<Country> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.Init (p0, p1, p2);
			if (p1 != null)
				JNIEnv.CopyArray (p1, native_p1);
		}

		/// <summary>
		/// Same array round trip as Init(string, byte[]), plus a Country passed by handle. The
		/// JValue order must follow the signature: string, byte[], Country.
		/// </summary>
		[Register ("init", "(Ljava/lang/String;[BLdk/pelleren/mobilepay/sdk/Country;)V", "GetInit_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_Handler")]
		public virtual void Init (string p0, byte[] p1, Country p2) {
			if (id_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_ == IntPtr.Zero)
				id_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_ = JNIEnv.GetMethodID (class_ref, "init", "(Ljava/lang/String;[BLdk/pelleren/mobilepay/sdk/Country;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewArray (p1);
			try {
				JValue[] args = new JValue[] { new JValue (native_p0), new JValue (native_p1), new JValue (p2) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_init_Ljava_lang_String_arrayBLdk_pelleren_mobilepay_sdk_Country_, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "(Ljava/lang/String;[BLdk/pelleren/mobilepay/sdk/Country;)V"), args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				if (p1 != null) {
					JNIEnv.CopyArray (native_p1, p1);
					JNIEnv.DeleteLocalRef (native_p1);
				}
			}
		}

		/// <summary>
		/// Used when a subclass overrides Init(string, Country).
		/// </summary>
		static Delegate GetInit_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_Handler () {
			if (cb_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_ == null)
				cb_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_);
			return cb_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_;
		}

		/// <summary>
		/// Converts the string and wraps the Country without ownership before calling the managed
		/// Init.
		/// </summary>
		static void n_Init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			Country p1 = Java.Lang.Object.GetObject<Country> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Init (p0, p1);
		}

		/// <summary>
		/// The Country goes to Java by handle, so only the string needs a temporary local reference
		/// and cleanup in finally.
		/// </summary>
		[Register ("init", "(Ljava/lang/String;Ldk/pelleren/mobilepay/sdk/Country;)V", "GetInit_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_Handler")]
		public virtual void Init (string p0, Country p1) {
			if (id_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_ == IntPtr.Zero)
				id_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_ = JNIEnv.GetMethodID (class_ref, "init", "(Ljava/lang/String;Ldk/pelleren/mobilepay/sdk/Country;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue[] args = new JValue[] { new JValue (native_p0), new JValue (p1) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_init_Ljava_lang_String_Ldk_pelleren_mobilepay_sdk_Country_, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "(Ljava/lang/String;Ldk/pelleren/mobilepay/sdk/Country;)V"), args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Func&lt;IntPtr, IntPtr, IntPtr, bool&gt; matches (Landroid/content/Context;)Z: one
		/// Context reference in, JNI boolean out.
		/// </summary>
		static Delegate GetIsMobilePayInstalled_Landroid_content_Context_Handler () {
			if (cb_isMobilePayInstalled_Landroid_content_Context_ == null)
				cb_isMobilePayInstalled_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsMobilePayInstalled_Landroid_content_Context_);
			return cb_isMobilePayInstalled_Landroid_content_Context_;
		}

		/// <summary>
		/// Wraps the incoming Context without ownership and returns the managed answer as a JNI
		/// boolean.
		/// </summary>
		static bool n_IsMobilePayInstalled_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Context p0 = Java.Lang.Object.GetObject<Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool result = __this.IsMobilePayInstalled (p0);
			return result;
		}

		/// <summary>
		/// Whether the MobilePay app is on the device; false where Java answers nothing.
		/// </summary>
		[Register ("isMobilePayInstalled", "(Landroid/content/Context;)Z", "GetIsMobilePayInstalled_Landroid_content_Context_Handler")]
		public virtual bool IsMobilePayInstalled (Context p0) {
			// Returns Java's boolean directly. The Context is passed only by handle, and nothing
			// is cached, so each call asks Java again.
			if (id_isMobilePayInstalled_Landroid_content_Context_ == IntPtr.Zero)
				id_isMobilePayInstalled_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "isMobilePayInstalled", "(Landroid/content/Context;)Z");
			JValue[] args = new JValue[] { new JValue (p0) };
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod (Handle, id_isMobilePayInstalled_Landroid_content_Context_, args);
			return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isMobilePayInstalled", "(Landroid/content/Context;)Z"), args);
		}

		/// <summary>
		/// Used when a subclass overrides SetCertificate.
		/// </summary>
		static Delegate GetSetCertificate_arrayBHandler () {
			if (cb_setCertificate_arrayB == null)
				cb_setCertificate_arrayB = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetCertificate_arrayB);
			return cb_setCertificate_arrayB;
		}

		/// <summary>
		/// Copies the Java array in, runs the managed SetCertificate so any override runs, then
		/// copies the possibly changed bytes back into the same Java array when p0 is non-null.
		/// </summary>
		static void n_SetCertificate_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_p0) {
			MobilePay __this = Java.Lang.Object.GetObject<MobilePay> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			byte[] p0 = (byte[]) JNIEnv.GetArray (native_p0, JniHandleOwnership.DoNotTransfer, typeof (byte));
			__this.SetCertificate (p0);
			if (p0 != null)
				JNIEnv.CopyArray (p0, native_p0);
		}

		/// <summary>
		/// Java receives a fresh copy of the bytes. Afterwards the Java array is copied back over
		/// p0, so any change Java made to its argument appears in the caller's array. A null p0
		/// skips both the copy back and DeleteLocalRef.
		/// </summary>
		[Register ("setCertificate", "([B)V", "GetSetCertificate_arrayBHandler")]
		public virtual void SetCertificate (byte[] p0) {
			if (id_setCertificate_arrayB == IntPtr.Zero)
				id_setCertificate_arrayB = JNIEnv.GetMethodID (class_ref, "setCertificate", "([B)V");
			IntPtr native_p0 = JNIEnv.NewArray (p0);
			try {
				JValue[] args = new JValue[] { new JValue (native_p0) };
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setCertificate_arrayB, args);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setCertificate", "([B)V"), args);
			} finally {
				if (p0 != null) {
					JNIEnv.CopyArray (native_p0, p0);
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}
		}
	}
}
