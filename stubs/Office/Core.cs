// Stand-in of the Office core types (Microsoft.Office.Core) and the VSTO runtime the add-ins are
// loaded by: Office and VSTO are not available here. Only the members the add-ins call; the host
// (examples/OfficeHost or a test) plays Office's part.
using System;
using System.IO;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// Only msoTrue and msoFalse are defined here, while the Office enum also has msoCTrue,
    /// msoTriStateMixed and msoTriStateToggle, so those values have no name in this stub.
    /// </summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    public enum MsoScaleFrom
    {
        msoScaleFromMiddle = 1
    }

    public enum MsoZOrderCmd
    {
        msoBringToFront = 0,
        msoSendToBack = 1,
        msoBringForward = 2,
        msoSendBackward = 3
    }

    public enum MsoBackgroundStyleIndex
    {
        msoBackgroundStylePreset2 = 2
    }

    /// <summary>
    /// Only twenty of the Office language IDs are defined here; each number is the Windows locale
    /// ID that Office uses for that language.
    /// </summary>
    public enum MsoLanguageID
    {
        msoLanguageIDEnglishUS = 1033,
        msoLanguageIDFrench = 1036,
        msoLanguageIDGerman = 1031,
        msoLanguageIDSpanishModernSort = 3082,
        msoLanguageIDItalian = 1040,
        msoLanguageIDNorwegianNynorsk = 2068,
        msoLanguageIDNorwegianBokmol = 1044,
        msoLanguageIDSwedish = 1053,
        msoLanguageIDBrazilianPortuguese = 1046,
        msoLanguageIDKorean = 1042,
        msoLanguageIDPolish = 1045,
        msoLanguageIDRussian = 1049,
        msoLanguageIDGreek = 1032,
        msoLanguageIDFinnish = 1035,
        msoLanguageIDPortuguese = 2070,
        msoLanguageIDDanish = 1030,
        msoLanguageIDDutch = 1043,
        msoLanguageIDJapanese = 1041,
        msoLanguageIDSimplifiedChinese = 2052,
        msoLanguageIDTraditionalChinese = 1028
    }

    public class OfficeTheme
    {
        public ThemeColorScheme ThemeColorScheme { get; } = new ThemeColorScheme();
    }

    public class ThemeColorScheme
    {
        public string FileName { get; private set; }

        /// <summary>
        /// Office reads the colour scheme from the file and applies it to the theme, but this stub
        /// only checks that the file exists, keeps its name and prints the call.
        /// </summary>
        public void Load(string FileName)
        {
            if (!File.Exists(FileName))
                throw new FileNotFoundException("No colour scheme file", FileName);
            this.FileName = FileName;
            StandIn.Record("ThemeColorScheme.Load", FileName);
        }
    }

    /// <summary>
    /// Prints each change made through the stand-in, so a run shows what the add-in did.
    /// </summary>
    public static class StandIn
    {
        public static void Record(string what, object value)
        {
            Console.WriteLine($"[office] {what} = {value}");
        }
    }
}

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
        }
    }

    /// <summary>
    /// The calls the VSTO runtime makes on a loaded add-in, in this order.
    /// </summary>
    public interface IEntryPoint
    {
        void Initialize();
        void InitializeDataBindings();
        void FinishInitialization();
        void OnShutdown();
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }
    }
}

namespace Microsoft.Office.Tools.Word
{
    public class SelectionEventArgs : EventArgs
    {
    }
}

namespace Microsoft.Office.Tools
{
    using Microsoft.VisualStudio.Tools.Applications.Runtime;

    public interface IHostItemProvider
    {
    }

    public class SmartTagCollection
    {
    }

    /// <summary>
    /// Data cached in the document for the add-in; the stand-in host caches none.
    /// </summary>
    public interface IDataHost
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    public class CustomTaskPaneCollection : IDisposable
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Factory
    {
        public Ribbon.RibbonFactory GetRibbonFactory()
        {
            return new Ribbon.RibbonFactory();
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, IHostItemProvider hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }
    }

    /// <summary>
    /// Base of an add-in: the host hands its application object in through the service provider.
    /// </summary>
    public abstract class AddInBase : IEntryPoint
    {
        readonly IServiceProvider _serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>
        /// The object the host hands to other programs that automate the add-in.
        /// </summary>
        public object ComAddInAutomationService => RequestComAddInAutomationService();

        protected virtual void Initialize()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        protected virtual object RequestComAddInAutomationService()
        {
            return null;
        }

        protected void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected IDataHost DataHost => null;

        protected void BeginInit()
        {
        }

        protected void EndInit()
        {
        }

        protected T GetHostItem<T>(Type type, string name)
        {
            return (T)_serviceProvider.GetService(type);
        }

        void IEntryPoint.Initialize() => Initialize();
        void IEntryPoint.InitializeDataBindings() => InitializeDataBindings();
        void IEntryPoint.FinishInitialization() => FinishInitialization();
        void IEntryPoint.OnShutdown() => OnShutdown();
    }
}
