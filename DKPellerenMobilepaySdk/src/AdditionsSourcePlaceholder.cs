/*
 * Binds classes from a Java SDK package so C# code can use them through JNI: a class of build
 * constants, two Java enums (capture type and country), and a result-callback interface with an
 * invoker. Each wrapper finds its Java class through a static `class_ref` that `JNIEnv.FindClass`
 * caches in `java_class_handle`. Field and method IDs are looked up lazily, once the class is
 * known, and stored for reuse. Java references that come back are turned into managed wrappers
 * through `Java.Lang.Object.GetObject`. The callback invoker carries calls both ways: its instance
 * methods call into a wrapped Java object, and its static `n_` methods take calls from Java and
 * forward them to a managed implementation.
 */
using System;
using Android.Runtime;

namespace DK.Pelleren.Mobilepay.Sdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("dk/pelleren/mobilepay/sdk/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[Register ("APPLICATION_ID")]
		public const string ApplicationId = (string) "dk.pelleren.mobilepay.sdk";

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[Register ("BUILD_TYPE")]
		public const string BuildType = (string) "release";

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[Register ("DEBUG")]
		public const bool Debug = (bool) false;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[Register ("FLAVOR")]
		public const string Flavor = (string) "";

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[Register ("VERSION_CODE")]
		public const int VersionCode = (int) 13;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[Register ("VERSION_NAME")]
		public const string VersionName = (string) "1.7.0";

		/// <summary>
		/// Cache slot that `FindClass` fills on the first read of `class_ref`; later reads reuse
		/// the stored handle instead of looking the class up again.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/BuildConfig", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tell the `Java.Lang.Object` base which Java class and managed type this wrapper binds,
		/// so the runtime can resolve member calls against `BuildConfig` itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (BuildConfig); }
		}

		/// <summary>
		/// Wraps an existing Java object; `transfer` says whether this wrapper takes over the JNI
		/// reference it is given or leaves it with the caller.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Constructor method ID; zero until the first `new BuildConfig()`, then reused by every
		/// later construction.
		/// </summary>
		static IntPtr id_ctor;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means this object is already bound to a Java instance, so a second
			// Java object must not be created for it.
			if (Handle != IntPtr.Zero)
				return;

			if (GetType () != typeof (BuildConfig)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}

			// The ID is resolved against `class_ref`, so the class lookup has to succeed before
			// the constructor can be found.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// Creation runs in two steps: `StartCreateInstance` allocates the Java object and
			// `SetHandle` takes ownership of its local reference. `FinishCreateInstance` then runs
			// the Java `<init>` on the handle that is now set.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}
	}
}

namespace DK.Pelleren.Mobilepay.Sdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='CaptureType']"
	[global::Android.Runtime.Register ("dk/pelleren/mobilepay/sdk/CaptureType", DoNotGenerateAcw=true)]
	public sealed class CaptureType : global::Java.Lang.Enum {

		/// <summary>
		/// Wraps a Java enum constant already held by JNI; the static properties below obtain their
		/// instances through this path via `GetObject`.
		/// </summary>
		internal CaptureType (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Field ID of the Java `CAPTURE` constant, looked up on first read of `Capture` and kept
		/// for every later read.
		/// </summary>
		static IntPtr CAPTURE_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='CaptureType']/field[@name='CAPTURE']"
		[Register ("CAPTURE")]
		public static global::DK.Pelleren.Mobilepay.Sdk.CaptureType Capture {
			get {
				if (CAPTURE_jfieldId == IntPtr.Zero)
					CAPTURE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CAPTURE", "Ldk/pelleren/mobilepay/sdk/CaptureType;");
				// Reading a static object field yields a fresh local reference on each call.
				// `GetObject` with `TransferLocalRef` hands that reference to the returned
				// wrapper, so nothing is left for the caller to release.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, CAPTURE_jfieldId);
				return global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.CaptureType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same lazy field-ID cache as `CAPTURE_jfieldId`, for the `PARTIAL_CAPTURE` constant.
		/// </summary>
		static IntPtr PARTIAL_CAPTURE_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='CaptureType']/field[@name='PARTIAL_CAPTURE']"
		[Register ("PARTIAL_CAPTURE")]
		public static global::DK.Pelleren.Mobilepay.Sdk.CaptureType PartialCapture {
			get {
				if (PARTIAL_CAPTURE_jfieldId == IntPtr.Zero)
					PARTIAL_CAPTURE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "PARTIAL_CAPTURE", "Ldk/pelleren/mobilepay/sdk/CaptureType;");
				// Same fetch-and-wrap path as `Capture`, using the cached `PARTIAL_CAPTURE` field
				// ID.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, PARTIAL_CAPTURE_jfieldId);
				return global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.CaptureType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Field ID cache for the `RESERVE` constant, filled on the first read of `Reserve`.
		/// </summary>
		static IntPtr RESERVE_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='CaptureType']/field[@name='RESERVE']"
		[Register ("RESERVE")]
		public static global::DK.Pelleren.Mobilepay.Sdk.CaptureType Reserve {
			get {
				if (RESERVE_jfieldId == IntPtr.Zero)
					RESERVE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RESERVE", "Ldk/pelleren/mobilepay/sdk/CaptureType;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, RESERVE_jfieldId);
				return global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.CaptureType> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Filled by `FindClass` on first use; every field and method lookup in this enum wrapper
		/// goes through `class_ref` and so depends on it.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/CaptureType", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (CaptureType); }
		}

		static IntPtr id_valueOf_Ljava_lang_String_;

		/// <summary>
		/// Method ID of Java's static `values()`, resolved on the first call to `Values`.
		/// </summary>
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='CaptureType']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Ldk/pelleren/mobilepay/sdk/CaptureType;", "")]
		public static global::DK.Pelleren.Mobilepay.Sdk.CaptureType[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Ldk/pelleren/mobilepay/sdk/CaptureType;");
			// `values()` returns a Java array as a local reference. `GetArray` converts it into a
			// managed `CaptureType[]`, wrapping each element, and takes over the array reference.
			// Each call produces a new array.
			return (global::DK.Pelleren.Mobilepay.Sdk.CaptureType[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::DK.Pelleren.Mobilepay.Sdk.CaptureType));
		}

	}
}

namespace DK.Pelleren.Mobilepay.Sdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='Country']"
	[global::Android.Runtime.Register ("dk/pelleren/mobilepay/sdk/Country", DoNotGenerateAcw=true)]
	public sealed class Country : global::Java.Lang.Enum {

		/// <summary>
		/// Wrapper for a `Country` constant taken from a JNI reference; it is reached through the
		/// static properties and `Values`.
		/// </summary>
		internal Country (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Lazily filled field ID for `DENMARK`, shared by every read of `Denmark`.
		/// </summary>
		static IntPtr DENMARK_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='Country']/field[@name='DENMARK']"
		[Register ("DENMARK")]
		public static global::DK.Pelleren.Mobilepay.Sdk.Country Denmark {
			get {
				if (DENMARK_jfieldId == IntPtr.Zero)
					DENMARK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "DENMARK", "Ldk/pelleren/mobilepay/sdk/Country;");
				// As in `CaptureType`, the local reference from the field read is given to the
				// wrapper that `GetObject` returns.
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, DENMARK_jfieldId);
				return global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.Country> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Field ID cache for `FINLAND`, zero until `Finland` is first read.
		/// </summary>
		static IntPtr FINLAND_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='Country']/field[@name='FINLAND']"
		[Register ("FINLAND")]
		public static global::DK.Pelleren.Mobilepay.Sdk.Country Finland {
			get {
				if (FINLAND_jfieldId == IntPtr.Zero)
					FINLAND_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "FINLAND", "Ldk/pelleren/mobilepay/sdk/Country;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, FINLAND_jfieldId);
				return global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.Country> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Field ID cache for `NORWAY`, zero until `Norway` is first read.
		/// </summary>
		static IntPtr NORWAY_jfieldId;

		// Metadata.xml XPath field reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='Country']/field[@name='NORWAY']"
		[Register ("NORWAY")]
		public static global::DK.Pelleren.Mobilepay.Sdk.Country Norway {
			get {
				if (NORWAY_jfieldId == IntPtr.Zero)
					NORWAY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NORWAY", "Ldk/pelleren/mobilepay/sdk/Country;");
				IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, NORWAY_jfieldId);
				return global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.Country> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Class handle cache for `Country`, kept apart from the one in `CaptureType` because each
		/// wrapper binds its own Java class.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/Country", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (Country); }
		}

		static IntPtr id_valueOf_Ljava_lang_String_;

		/// <summary>
		/// Method ID for `Country.values()`, looked up once and reused.
		/// </summary>
		static IntPtr id_values;
		// Metadata.xml XPath method reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/class[@name='Country']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Ldk/pelleren/mobilepay/sdk/Country;", "")]
		public static global::DK.Pelleren.Mobilepay.Sdk.Country[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Ldk/pelleren/mobilepay/sdk/Country;");
			// Converts the Java array from `values()` into a new managed `Country[]`, wrapping
			// each element.
			return (global::DK.Pelleren.Mobilepay.Sdk.Country[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::DK.Pelleren.Mobilepay.Sdk.Country));
		}

	}
}

namespace DK.Pelleren.Mobilepay.Sdk {

	// Metadata.xml XPath interface reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/interface[@name='ResultCallback']"
	[Register ("dk/pelleren/mobilepay/sdk/ResultCallback", "", "DK.Pelleren.Mobilepay.Sdk.IResultCallbackInvoker")]
	public interface IResultCallback : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/interface[@name='ResultCallback']/method[@name='onCancel' and count(parameter)=0]"
		[Register ("onCancel", "()V", "GetOnCancelHandler:DK.Pelleren.Mobilepay.Sdk.IResultCallbackInvoker, AppSwitch.Bindings.Droid")]
		void OnCancel ();

		// Metadata.xml XPath method reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/interface[@name='ResultCallback']/method[@name='onFailure' and count(parameter)=1 and parameter[1][@type='dk.pelleren.mobilepay.sdk.model.FailureResult']]"
		[Register ("onFailure", "(Ldk/pelleren/mobilepay/sdk/model/FailureResult;)V", "GetOnFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_Handler:DK.Pelleren.Mobilepay.Sdk.IResultCallbackInvoker, AppSwitch.Bindings.Droid")]
		void OnFailure (DK.Pelleren.Mobilepay.Sdk.Model.FailureResult p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='dk.pelleren.mobilepay.sdk']/interface[@name='ResultCallback']/method[@name='onSuccess' and count(parameter)=1 and parameter[1][@type='dk.pelleren.mobilepay.sdk.model.SuccessResult']]"
		[Register ("onSuccess", "(Ldk/pelleren/mobilepay/sdk/model/SuccessResult;)V", "GetOnSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_Handler:DK.Pelleren.Mobilepay.Sdk.IResultCallbackInvoker, AppSwitch.Bindings.Droid")]
		void OnSuccess (DK.Pelleren.Mobilepay.Sdk.Model.SuccessResult p0);

	}

	/// <summary>
	/// Managed proxy for a Java object that implements `ResultCallback`, so C# can call it as an
	/// `IResultCallback`. Its static handler methods are named in the interface's `Register`
	/// attributes, which is how Java calls reach a managed implementation.
	/// </summary>
	[global::Android.Runtime.Register ("dk/pelleren/mobilepay/sdk/ResultCallback", DoNotGenerateAcw=true)]
	internal class IResultCallbackInvoker : global::Java.Lang.Object, IResultCallback {

		/// <summary>
		/// Resolved when the type is initialized; `Validate` uses it to check that a handle really
		/// implements the Java interface.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("dk/pelleren/mobilepay/sdk/ResultCallback");

		/// <summary>
		/// Global reference to the runtime class of the wrapped object; the instance method IDs
		/// below are looked up on this class rather than on the interface.
		/// </summary>
		IntPtr class_ref;

		public static IResultCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IResultCallback> (handle, transfer);
		}

		/// <summary>
		/// Called in the constructor's base initializer, so a handle that doesn't implement
		/// `ResultCallback` raises `InvalidCastException` before any wrapper state is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "dk.pelleren.mobilepay.sdk.ResultCallback"));
			return handle;
		}

		/// <summary>
		/// Releases this instance's class global reference before the base disposes the object
		/// handle. Zeroing the field keeps a second `Dispose` from deleting the same reference
		/// twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// `GetObjectClass` returns a local reference that is valid only in the current JNI frame.
		/// It is promoted to a global reference so later calls can use it. The local copy is then
		/// deleted so it does not take up a slot in the local reference table.
		/// </summary>
		public IResultCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Returns the per-instance class, so call resolution uses the wrapped object's actual
		/// class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IResultCallbackInvoker); }
		}

		/// <summary>
		/// Delegate the runtime registers as the native implementation of Java `onCancel` for
		/// managed implementers; it is created once and shared.
		/// </summary>
		static Delegate cb_onCancel;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate on first request. `JNINativeWrapper.CreateDelegate` wraps
		/// `n_OnCancel` before it is handed to native code.
		/// </summary>
		static Delegate GetOnCancelHandler ()
		{
			if (cb_onCancel == null)
				cb_onCancel = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnCancel);
			return cb_onCancel;
		}

		/// <summary>
		/// Entry point for calls from Java. It finds the managed object for `native__this` with
		/// `DoNotTransfer`, since that reference belongs to the calling JNI frame, and forwards to
		/// its `OnCancel`.
		/// </summary>
		static void n_OnCancel (IntPtr jnienv, IntPtr native__this)
		{
			global::DK.Pelleren.Mobilepay.Sdk.IResultCallback __this = global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.IResultCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnCancel ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID, because it is resolved against this instance's `class_ref`.
		/// </summary>
		IntPtr id_onCancel;
		/// <summary>
		/// Opposite direction from `n_OnCancel`: a C# call here invokes `onCancel` on the wrapped
		/// Java object.
		/// </summary>
		public void OnCancel ()
		{
			if (id_onCancel == IntPtr.Zero)
				id_onCancel = JNIEnv.GetMethodID (class_ref, "onCancel", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_onCancel);
		}

		static Delegate cb_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_;
#pragma warning disable 0169
		/// <summary>
		/// Builds and caches the native delegate for Java `onFailure`, in the same way as
		/// `GetOnCancelHandler`.
		/// </summary>
		static Delegate GetOnFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_Handler ()
		{
			if (cb_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_ == null)
				cb_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_);
			return cb_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_;
		}

		static void n_OnFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::DK.Pelleren.Mobilepay.Sdk.IResultCallback __this = global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.IResultCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument is wrapped without taking ownership, so the Java caller keeps its
			// reference; the managed `OnFailure` receives the `FailureResult` wrapper.
			global::DK.Pelleren.Mobilepay.Sdk.Model.FailureResult p0 = global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.Model.FailureResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnFailure (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache for the `onFailure` method ID, resolved on the first managed call.
		/// </summary>
		IntPtr id_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_;
		public void OnFailure (DK.Pelleren.Mobilepay.Sdk.Model.FailureResult p0)
		{
			if (id_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_ == IntPtr.Zero)
				id_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_ = JNIEnv.GetMethodID (class_ref, "onFailure", "(Ldk/pelleren/mobilepay/sdk/model/FailureResult;)V");
			// `new JValue (p0)` passes the Java handle of the result wrapper as the single object
			// argument matching the method signature.
			JNIEnv.CallVoidMethod (Handle, id_onFailure_Ldk_pelleren_mobilepay_sdk_model_FailureResult_, new JValue (p0));
		}

		static Delegate cb_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_;
#pragma warning disable 0169
		/// <summary>
		/// Cached native delegate for Java `onSuccess`, built on the first request like the other
		/// handlers.
		/// </summary>
		static Delegate GetOnSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_Handler ()
		{
			if (cb_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_ == null)
				cb_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_);
			return cb_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_;
		}

		static void n_OnSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Resolves the managed target and wraps the `SuccessResult` argument without taking
			// either reference, then dispatches to the managed `OnSuccess`.
			global::DK.Pelleren.Mobilepay.Sdk.IResultCallback __this = global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.IResultCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::DK.Pelleren.Mobilepay.Sdk.Model.SuccessResult p0 = global::Java.Lang.Object.GetObject<global::DK.Pelleren.Mobilepay.Sdk.Model.SuccessResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSuccess (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for `onSuccess` on this instance's class, filled on the first call.
		/// </summary>
		IntPtr id_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_;
		public void OnSuccess (DK.Pelleren.Mobilepay.Sdk.Model.SuccessResult p0)
		{
			if (id_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_ == IntPtr.Zero)
				id_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_ = JNIEnv.GetMethodID (class_ref, "onSuccess", "(Ldk/pelleren/mobilepay/sdk/model/SuccessResult;)V");
			// Calls `onSuccess` on the wrapped Java object, passing the Java handle of the
			// `SuccessResult`.
			JNIEnv.CallVoidMethod (Handle, id_onSuccess_Ldk_pelleren_mobilepay_sdk_model_SuccessResult_, new JValue (p0));
		}

	}

}
