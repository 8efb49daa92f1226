// Stand-in for the maker's PrinoVex.Gadgets library, which can't be had: only the members the
// tray program and the add-in call. IsFullVersion stands in for the maker's licence check; no
// licence can be verified here, so it always answers false.
using System.Windows.Forms;

namespace PrinoVex.Gadgets
{
    public enum Choice { OK, YESNO }

    public enum IconType { None, Information, Question }

    public static class Util
    {
        public static DialogResult ShowAlert(string code, string title, string message, Choice choice, IconType icon)
        {
            MessageBoxButtons buttons = choice == Choice.YESNO ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            MessageBoxIcon boxIcon = icon == IconType.Information ? MessageBoxIcon.Information
                : icon == IconType.Question ? MessageBoxIcon.Question : MessageBoxIcon.None;
            return MessageBox.Show(message, title, buttons, boxIcon);
        }

        public static bool IsFullVersion()
        {
            return false;
        }
    }
}
