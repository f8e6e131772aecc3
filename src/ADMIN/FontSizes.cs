using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ADMIN
{
    /// <summary>
    /// Rozmiar czcionki formularzy ustawiony dla tego komputera (sekcja "FORMS", klucz FontSize).
    /// </summary>
    public static class FontSizes
    {
        /// <summary>
        /// Bez ustawionego rozmiaru zostają czcionki z projektanta. resizeForm skaluje też okno,
        /// menus zmienia czcionkę menu kontekstowych z components.
        /// </summary>
        public static void setFormFontSize(Form f, IContainer components, bool resizeForm = true, bool menus = true)
        {
            double size = 0;
            PROCKI.setDouble(Config.ReadValue(Config.machine("FORMS"), "FontSize"), ref size);
            if (size <= 0) return;

            if (!resizeForm) f.AutoScaleMode = AutoScaleMode.None;
            f.Font = new Font(f.Font.FontFamily, (float)size, f.Font.Style);

            if (menus && components != null)
                foreach (IComponent c in components.Components)
                    if (c is ToolStrip) ((ToolStrip)c).Font = new Font(((ToolStrip)c).Font.FontFamily, (float)size);
        }
    }
}
