using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
namespace DotNetBrowser
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal sealed class Strings
	{
		private static ResourceManager resourceManager;
		private static CultureInfo resourceCulture;
		internal static ResourceManager GetResourceManager()
		{
			if (object.ReferenceEquals(resourceManager, null))
			{
				ResourceManager manager = new ResourceManager(DotNetBrowser.ResourceStrings.Lookup(1170710867), typeof(DotNetBrowser.Strings).Assembly);
				resourceManager = manager;
			}
			return resourceManager;
		}
		internal static CultureInfo GetResourceCulture()
		{
			return resourceCulture;
		}
		internal static void SetResourceCulture(CultureInfo culture)
		{
			resourceCulture = culture;
		}
		internal static System.Drawing.Bitmap GetBitmap1()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710842), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap2()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710826), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static string GetString1()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710813), resourceCulture);
		}
		internal static System.Drawing.Bitmap GetBitmap3()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710792), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap4()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711035), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap5()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711023), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap6()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710995), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static string GetString2()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711000), resourceCulture);
		}
		internal static System.Drawing.Bitmap GetBitmap7()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710949), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap8()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710952), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap9()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170716397), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap10()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710940), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static string GetString3()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710913), resourceCulture);
		}
		internal static string GetString4()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710628), resourceCulture);
		}
		internal static string GetString5()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710621), resourceCulture);
		}
		internal static string GetString6()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710576), resourceCulture);
		}
		internal static string GetString7()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710555), resourceCulture);
		}
		internal static string GetString8()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710780), resourceCulture);
		}
		internal static string GetString9()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710751), resourceCulture);
		}
		internal static string GetString10()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170710719), resourceCulture);
		}
		internal static System.Drawing.Bitmap GetBitmap11()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710672), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap12()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170710658), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap13()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711412), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static string GetString11()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711395), resourceCulture);
		}
		internal static System.Drawing.Bitmap GetBitmap14()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711376), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap15()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711361), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap16()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711347), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap17()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711329), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static System.Drawing.Bitmap GetBitmap18()
		{
			object obj = GetResourceManager().GetObject(DotNetBrowser.ResourceStrings.Lookup(1170711325), resourceCulture);
			return (System.Drawing.Bitmap)obj;
		}
		internal static string GetString12()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711296), resourceCulture);
		}
		internal static string GetString13()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711522), resourceCulture);
		}
		internal static string GetString14()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711502), resourceCulture);
		}
		internal static string GetString15()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711464), resourceCulture);
		}
		internal static string GetString16()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711432), resourceCulture);
		}
		internal static string GetString17()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711151), resourceCulture);
		}
		internal static string GetString18()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711104), resourceCulture);
		}
		internal static string GetString19()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711073), resourceCulture);
		}
		internal static string GetString20()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711047), resourceCulture);
		}
		internal static string GetString21()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711271), resourceCulture);
		}
		internal static string GetString22()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711236), resourceCulture);
		}
		internal static string GetString23()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711227), resourceCulture);
		}
		internal static string GetString24()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711196), resourceCulture);
		}
		internal static string GetString25()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711933), resourceCulture);
		}
		internal static string GetString26()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711890), resourceCulture);
		}
		internal static string GetString27()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711882), resourceCulture);
		}
		internal static string GetString28()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170711850), resourceCulture);
		}
		internal static string GetString29()
		{
			return GetResourceManager().GetString(DotNetBrowser.ResourceStrings.Lookup(1170712055), resourceCulture);
		}
	}
}
