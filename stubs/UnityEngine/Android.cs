// Stand-in for Unity's Android bridge, a device: it answers only the Java calls the game's Android
// modules make (default locale, package version, launch intent) and prints each notification
// scheduled or cancelled.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string javaClass;

		internal AndroidJavaObject(string javaClass, bool unused) { this.javaClass = javaClass; }

		public void Call(string methodName, params object[] args)
		{
			Call<object>(methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			switch (javaClass + "." + methodName)
			{
				case "java.util.Locale.toString":
					return (ReturnType)(object)CultureInfo.CurrentCulture.Name.Replace('-', '_');
				case "android.app.Activity.getPackageManager":
					return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageManager", false);
				case "android.app.Activity.getPackageName":
					return (ReturnType)(object)"com.game.arcade";
				case "android.app.Activity.getIntent":
					return (ReturnType)(object)new AndroidJavaObject("android.content.Intent", false);
				case "android.content.pm.PackageManager.getPackageInfo":
					return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageInfo", false);
				// Always null here. Android returns the package's launch intent when it has one.
				case "android.content.pm.PackageManager.getLaunchIntentForPackage":
					return default(ReturnType);
				// Always gives the default passed as the second argument, as if the intent carried
				// no such extra. A real intent returns the stored extra.
				case "android.content.Intent.getIntExtra":
					return (ReturnType)args[1];
				case "android.content.Intent.removeExtra":
					return default(ReturnType);
			}
			// Unity reports a missing Java method with AndroidJavaException. This stub throws
			// InvalidOperationException instead.
			throw new InvalidOperationException("java.lang.NoSuchMethodError: " + javaClass + "." + methodName);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			if (javaClass == "android.content.pm.PackageInfo" && fieldName == "versionName")
				return (FieldType)(object)Application.version;
			throw new InvalidOperationException("java.lang.NoSuchFieldError: " + javaClass + "." + fieldName);
		}

		public IntPtr GetRawObject() { return new IntPtr(1); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		private readonly string className;

		public AndroidJavaClass(string className) : base(className.Replace('/', '.'), false) { this.className = className.Replace('/', '.'); }

		public void CallStatic(string methodName, params object[] args)
		{
			if (className == "com.bravinor.pu.NotificationsModule" && methodName == "ScheduleNotification")
				Engine.Print(string.Format("[notification] scheduled {0} in {1} s: {2} / {3}", args[0], (long)args[1] / 1000, args[2], args[3]));
			else if (className == "com.bravinor.pu.NotificationsModule" && methodName == "CancelNotification")
				Engine.Print("[notification] cancelled " + args[0]);
			else
				throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			if (className == "java.util.Locale" && methodName == "getDefault")
				return (ReturnType)(object)new AndroidJavaObject("java.util.Locale", false);
			throw new InvalidOperationException("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (FieldType)(object)new AndroidJavaObject("android.app.Activity", false);
			throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}
	}
}
