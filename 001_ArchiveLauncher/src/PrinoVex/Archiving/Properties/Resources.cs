namespace PrinoVex.Archiving.Properties {
    
    
    /// <summary>
    /// Art of the tray window. The original backgrounds are missing, so each is a blank placeholder.
    /// </summary>
    internal class Resources {
        
        internal static global::System.Drawing.Bitmap Back3Image() {
            return new global::System.Drawing.Bitmap(1, 1);
        }
        
        internal static global::System.Drawing.Bitmap OutlookBackgroundImage() {
            return new global::System.Drawing.Bitmap(1, 1);
        }
    }
}
