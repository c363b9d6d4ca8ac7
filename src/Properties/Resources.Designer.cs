namespace DraroRio.Properties {
    	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    	internal class Resources {
    		
    		private static global::System.Resources.ResourceManager resourceMan;
    		
    		private static global::System.Globalization.CultureInfo resourceCulture;
    		
    		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    		internal Resources() {
    		}
    		
    		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    		internal static global::System.Resources.ResourceManager ResourceManager {
    			get {
    				if (object.ReferenceEquals(resourceMan, null)) {
    					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DraroRio.Properties.Resources", typeof(Resources).Assembly);
    					resourceMan = temp;
    				}
    				return resourceMan;
    			}
    		}
    		
    		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    		internal static global::System.Globalization.CultureInfo Culture {
    			get {
    				return resourceCulture;
    			}
    			set {
    				resourceCulture = value;
    			}
    		}
    		
    		internal static System.Drawing.Bitmap allowuserstoeditranges_32x32 {
    			get {
    				object obj = ResourceManager.GetObject("allowuserstoeditranges_32x32", resourceCulture);
    				return ((System.Drawing.Bitmap)(obj));
    			}
    		}
    		
    		internal static System.Drawing.Bitmap contentarrangeinrows_32x32 {
    			get {
    				object obj = ResourceManager.GetObject("contentarrangeinrows_32x32", resourceCulture);
    				return ((System.Drawing.Bitmap)(obj));
    			}
    		}
    		
    		internal static System.Drawing.Bitmap convert_32x32 {
    			get {
    				object obj = ResourceManager.GetObject("convert_32x32", resourceCulture);
    				return ((System.Drawing.Bitmap)(obj));
    			}
    		}
    		
    		internal static string MainFormTitle {
    			get {
    				return ResourceManager.GetString("MainFormTitle", resourceCulture);
    			}
    		}
    		
    		internal static string PluginName {
    			get {
    				return ResourceManager.GetString("PluginName", resourceCulture);
    			}
    		}
    		
    		internal static string PluginNote {
    			get {
    				return ResourceManager.GetString("PluginNote", resourceCulture);
    			}
    		}
    		
    		internal static System.Drawing.Bitmap 超级APP {
    			get {
    				object obj = ResourceManager.GetObject("超级APP", resourceCulture);
    				return ((System.Drawing.Bitmap)(obj));
    			}
    		}
    		
    		internal static System.Drawing.Bitmap 通信111 {
    			get {
    				object obj = ResourceManager.GetObject("通信111", resourceCulture);
    				return ((System.Drawing.Bitmap)(obj));
    			}
    		}
    	}
}
