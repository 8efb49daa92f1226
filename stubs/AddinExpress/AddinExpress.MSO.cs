// Stand-in for Add-in Express (AddinExpress.MSO), the framework that hosts an add-in in Office: the
// add-in module base, its registration, and the Outlook explorer command bar with its button. The
// program that plays Outlook connects the module; the module then puts its command bars into the
// explorer window and starts its forms managers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp { ohaOutlook }

    public enum ADXMsoButtonStyle { adxMsoButtonIconAndCaption }

    public enum OfficeColorScheme { Blue, Silver, Black }

    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme theme);

    public delegate void ADXClick_EventHandler(object sender);

    public abstract class ADXAddinModule : Component
    {
        // Where the host looks for the add-ins it loads.
        private const string AddinsKey = "Software\\Microsoft\\Office\\Outlook\\Addins\\";

        public object HostApplication { get; private set; }
        public string AddinName { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
        public bool RegisterForAllUsers { get; set; }
        public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;

        public abstract IContainer GetContainer();

        // The host loads the add-in: command bars go into the active explorer, forms managers start.
        public void OnConnection(object application)
        {
            HostApplication = application;
            Outlook.Explorer explorer = ((Outlook._Application)application).ActiveExplorer();
            foreach (IComponent component in GetContainer().Components)
            {
                if (component is ADXOlExplorerCommandBar)
                    ((ADXOlExplorerCommandBar)component).Install(explorer);
                else if (component is AddinExpress.OL.ADXOlFormsManager)
                    ((AddinExpress.OL.ADXOlFormsManager)component).Initialize(explorer);
            }
        }

        public void OnDisconnection()
        {
            UninstallControls();
            HostApplication = null;
        }

        public virtual void UninstallControls()
        {
            foreach (IComponent component in GetContainer().Components)
                if (component is ADXOlExplorerCommandBar)
                    ((ADXOlExplorerCommandBar)component).Uninstall();
        }

        // The host tells the add-in that Office's colour scheme changed.
        public void ChangeOfficeColorScheme(OfficeColorScheme scheme)
        {
            if (OfficeColorSchemeChanged != null)
                OfficeColorSchemeChanged(this, scheme);
        }

        public static void ADXRegister(Type t)
        {
            using (ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t))
            using (RegistryKey key = RootKey(module).CreateSubKey(AddinsKey + ProgId(t)))
            {
                key.SetValue("FriendlyName", module.AddinName);
                key.SetValue("LoadBehavior", 3);
            }
        }

        public static void ADXUnregister(Type t)
        {
            using (ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(t))
                RootKey(module).DeleteSubKeyTree(AddinsKey + ProgId(t), false);
        }

        private static RegistryKey RootKey(ADXAddinModule module)
        {
            return module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
        }

        private static string ProgId(Type t)
        {
            return ((ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute))).Value;
        }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container) { container.Add(this); }
    }

    public class ADXOlExplorerCommandBar : Component
    {
        private ToolStrip bar;

        public ADXOlExplorerCommandBar(IContainer container)
        {
            container.Add(this);
            Controls = new List<ADXCommandBarButton>();
        }

        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public List<ADXCommandBarButton> Controls { get; private set; }
        /// <summary>
        /// Temporary and UpdateCounter are stored but never read in this stub; in Add-in Express a
        /// temporary bar is one the host does not keep between sessions.
        /// </summary>
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }

        // A tool strip across the top of the explorer window, one item per button.
        internal void Install(Outlook.Explorer explorer)
        {
            // The bar here is a WinForms ToolStrip added to the explorer window's control, whereas
            // Add-in Express builds an Office command bar through the host's CommandBars object
            // model.
            bar = new ToolStrip();
            bar.Name = CommandBarName;
            bar.Tag = CommandBarTag;
            foreach (ADXCommandBarButton button in Controls)
                bar.Items.Add(button.CreateItem());
            Control.FromHandle(explorer.WindowHandle).Controls.Add(bar);
        }

        internal void Uninstall()
        {
            if (bar == null) return;
            bar.Parent.Controls.Remove(bar);
            bar.Dispose();
            bar = null;
        }
    }

    public class ADXCommandBarButton : Component
    {
        public ADXCommandBarButton(IContainer container) { container.Add(this); }

        public string Caption { get; set; }
        public string ControlTag { get; set; }
        public int Image { get; set; }
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXMsoButtonStyle Style { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public event ADXClick_EventHandler Click;

        internal ToolStripItem CreateItem()
        {
            ToolStripButton item = new ToolStripButton(Caption);
            item.Tag = ControlTag;
            if (ImageList != null && Image >= 0 && Image < ImageList.Images.Count)
                item.Image = ImageList.Images[Image];
            item.ImageTransparentColor = ImageTransparentColor;
            item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            item.Click += delegate { if (Click != null) Click(this); };
            return item;
        }
    }
}
