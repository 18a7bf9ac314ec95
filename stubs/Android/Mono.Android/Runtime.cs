// Stand-in for Mono.Android (Android.Runtime): Android is a device; not available here.
// There is no Java VM: every JNI handle is zero, lookups and calls return zero, false or null,
// so generated bindings see no Java object behind them.
using System;

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}

	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, string signature, string connector) : this (name) { Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public struct JValue
	{
		readonly long value;
		public JValue (bool value) { this.value = value ? 1 : 0; }
		public JValue (int value) { this.value = value; }
		public JValue (IntPtr value) { this.value = (long) value; }
		public JValue (IJavaObject value) { this.value = value == null ? 0 : (long) value.Handle; }
	}

	public static class JNINativeWrapper
	{
		// No VM calls in, so the delegate is kept as it is.
		public static Delegate CreateDelegate (Delegate dlg) => dlg;
	}

	public static class ResourceIdManager
	{
		// Resource ids are final constants here; nothing to update.
		public static void UpdateIdValues () { }
	}

	public static class Extensions
	{
		/// <summary>
		/// Only a managed type test is made, where Android would also check the Java object's class
		/// and wrap it in a new TResult peer.
		/// </summary>
		public static TResult JavaCast<TResult> (this IJavaObject instance) where TResult : class, IJavaObject
		{
			if (instance == null)
				return null;
			if (instance is TResult result)
				return result;
			throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", instance.GetType (), typeof (TResult)));
		}
	}

	public static class JNIEnv
	{
		public static IntPtr FindClass (string classname) => IntPtr.Zero;
		/// <summary>
		/// The cached handle comes back as given and nothing is looked up, so a zero cache stays
		/// zero.
		/// </summary>
		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle) => cachedJniClassHandle;
		public static IntPtr GetMethodID (IntPtr kls, string name, string signature) => IntPtr.Zero;
		public static IntPtr GetStaticMethodID (IntPtr jclass, string name, string signature) => IntPtr.Zero;
		public static IntPtr GetStaticFieldID (IntPtr jclass, string name, string sig) => IntPtr.Zero;
		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr jfieldID) => IntPtr.Zero;
		public static IntPtr GetObjectClass (IntPtr jobject) => IntPtr.Zero;
		public static string GetClassNameFromInstance (IntPtr jobject) => null;
		public static bool IsInstanceOf (IntPtr obj, IntPtr clazz) => false;

		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, params JValue[] constructorParameters) => IntPtr.Zero;
		public static IntPtr StartCreateInstance (IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) => IntPtr.Zero;
		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }
		public static void FinishCreateInstance (IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }

		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod) => IntPtr.Zero;
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => IntPtr.Zero;
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => IntPtr.Zero;
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) => IntPtr.Zero;
		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod) => IntPtr.Zero;
		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod) { }
		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) { }
		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { }
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod) => false;
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) => false;
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => false;
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) => false;
		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod) => 0;
		public static int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod) => 0;

		public static IntPtr ToLocalJniHandle (IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;
		public static string GetString (IntPtr value, JniHandleOwnership transfer) => null;
		public static IntPtr NewString (string text) => IntPtr.Zero;
		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type) => null;
		public static IntPtr NewArray (byte[] array) => IntPtr.Zero;
		public static void CopyArray (byte[] src, IntPtr dest) { }
		public static void CopyArray (IntPtr src, byte[] dest) { }
		/// <summary>
		/// The same handle is returned instead of a new global reference, and the two delete calls
		/// below do nothing.
		/// </summary>
		public static IntPtr NewGlobalRef (IntPtr jobject) => jobject;
		public static void DeleteGlobalRef (IntPtr jobject) { }
		public static void DeleteLocalRef (IntPtr jobject) { }
	}
}
