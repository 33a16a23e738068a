namespace TalviNix
{
    public sealed partial class ThisAddIn
    {
        #region VSTO generated code

        public ThisAddIn(global::Microsoft.Office.Tools.Factory factory, global::System.IServiceProvider serviceProvider) :
            base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            Globals.Factory = factory;
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.Application = this.GetHostItem<global::Microsoft.Office.Interop.Word.Application>(typeof(global::Microsoft.Office.Interop.Word.Application), "Application");
            Globals.ThisAddIn = this;
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }

        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        private void InternalStartup()
        {
            this.Startup += new global::System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new global::System.EventHandler(ThisAddIn_Shutdown);
        }

        protected override void OnShutdown()
        {
            ((global::System.IDisposable)(this.CustomTaskPanes)).Dispose();
            base.OnShutdown();
        }

        #endregion
    }
}
