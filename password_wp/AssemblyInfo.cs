using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// 有关程序集的常规信息通过下列属性集
// 控制。更改这些属性的值可修改与
// 程序集关联的信息。
[assembly: AssemblyTitle("password_wp")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("password_wp")]
[assembly: AssemblyCopyright("Copyright ©  2012")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// 将 ComVisible 设置为 false 可使此程序集中的类型
// 对 COM 组件不可见。 如果需要从 COM 访问此程序集中的
// 类型，请将此类型的 ComVisible 特性设置为 true。
[assembly: ComVisible(false)]

// 下列 GUID 用于标记类型库的 ID（如果此项目向 COM 公开）
[assembly: Guid("8408b6ae-0ebd-41aa-bab8-d7d48b1d1f59")]

[assembly: NeutralResourcesLanguageAttribute("zh-Hans", UltimateResourceFallbackLocation.Satellite)]

// 程序集的版本信息由下面四个值组成:
//
//      主版本
//      次版本 
//      生成号
//      修订号
//
[assembly: AssemblyVersion("1.2.0.0")]
[assembly: AssemblyFileVersion("1.2.0.0")]
