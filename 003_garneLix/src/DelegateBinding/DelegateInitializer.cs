using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Permissions;
using System.Windows;
namespace DelegateBinding
{
	internal class DelegateInitializer
	{
		internal static void InitializeDelegates(int typeToken)
		{
			Type type = DelegateInitializer.module.ResolveType(33554432 + typeToken);
			foreach (FieldInfo fieldInfo in type.GetFields())
			{
				MethodInfo method = (MethodInfo)DelegateInitializer.module.ResolveMethod(fieldInfo.MetadataToken + 100663296);
                fieldInfo.SetValue(null, Delegate.CreateDelegate(type, method));
			}
		}

		static DelegateInitializer()
		{
			module = typeof(DelegateInitializer).Assembly.ManifestModule;
		}

		internal delegate void ObjectAction(object o);

		internal static Module module;
	}
}
