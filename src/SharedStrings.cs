/*
 * Provides localized strings for this kit. SharedStrings exposes the "My Projects" text publicly,
 * while the internal StringResources forwards each lookup to StringManager using its own type.
 */
namespace TELTATRO.CatapultDitaImportUserInterfaceKit
{
	using TELTATRO.CoreKit;
public abstract class SharedStrings
{
	public static string MyProjects
	{
		get
		{
			return StringResources.Get (63, "My Projects");
		}
	}
}
	internal abstract class StringResources : TELTATRO.CoreKit.StringManager
	{
		public static string Get (int id, string s)
		{
			return Get (typeof (StringResources), id, s);
		}
		
		public static string Get (StringList langs, int id, string s)
		{
			return Get (langs, typeof (StringResources), id, s);
		}
		
		public static string GetSL (int id, string s)
		{
			return GetSL (typeof (StringResources), id, s);
		}
	}
}
