namespace QUABEVIK.Lite
{
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
	internal sealed partial class QUABEVIKSettings:
		global::System.Configuration.ApplicationSettingsBase
	{
		private static QUABEVIKSettings defaultInstance = ((QUABEVIKSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new QUABEVIKSettings())));

		public static QUABEVIKSettings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("http://updates.example/puk")]
		public string UpdateServer
		{
			get
			{
				return ((string)(this["UpdateServer"]));
			}
		}
	}
}
