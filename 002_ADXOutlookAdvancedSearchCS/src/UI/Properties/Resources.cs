namespace PrinoVex.Archiving.UI.Properties {
    
    
    /// <summary>
    /// Art of the mailbox forms. The original backgrounds are missing, so each is a blank placeholder.
    /// </summary>
    internal class Resources {
        
        internal static global::System.Drawing.Bitmap cg {
            get { return new global::System.Drawing.Bitmap(1, 1); }
        }
        
        internal static global::System.Drawing.Bitmap qBNabr9wh {
            get { return new global::System.Drawing.Bitmap(1, 1); }
        }
    }
}
