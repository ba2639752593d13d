/*
 * Checks three Welvarix.Controls helpers against fixed answers. The first is the text an NPOI
 * spreadsheet cell turns into, by cell type. The second is string lookup in the shipped language
 * table, with its fallbacks. The third is the open-file filter chosen for each target file type.
 * The language test first copies the embedded table to a temp folder and registers it, and the
 * lookups it asserts are answered after that registration.
 */
using System.IO;
using System.Resources;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Welvarix.Controls;
using Welvarix.Controls.ResourcesLanguage;
using Welvarix.Controls.TargetFilePopWindows;
using Welvarix.Core;
using Xunit;

namespace Welvarix.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void CellTextFollowsTheCellType()
        {
            // Row 4 of an .xls (HSSF) sheet gets one cell of each cell type in columns 0 to 5,
            // with the first left blank.
            IRow row = new HSSFWorkbook().CreateSheet("Line1").CreateRow(4);
            row.CreateCell(0);
            row.CreateCell(1).SetCellValue(true);
            row.CreateCell(2).SetCellValue(2.5);
            row.CreateCell(3).SetCellValue("XYAxis");
            // An error cell reads back as its numeric error code written as text, not as a
            // spreadsheet error name.
            row.CreateCell(4).SetCellErrorValue(FormulaError.DIV0.Code);
            row.CreateCell(5).SetCellFormula("A1+1");

            Assert.Equal(string.Empty, row.GetCell(0).ToText());
            Assert.Equal("True", row.GetCell(1).ToText());
            Assert.Equal("2.5", row.GetCell(2).ToText());
            Assert.Equal("XYAxis", row.GetCell(3).ToText());
            Assert.Equal(FormulaError.DIV0.Code.ToString(), row.GetCell(4).ToText());
            // A formula cell gives its formula with a leading "=", not a computed value; A1 is
            // never filled in this sheet.
            Assert.Equal("=A1+1", row.GetCell(5).ToText());
        }

        [Fact]
        public void LanguageValueFallsBackToTheKey()
        {
            // The shipped table, read from a file: a ResourceManager on Welvarix.Controls itself reads
            // its WPF ThemeInfo attribute, which Mono can't load.
            string folder = Path.Combine(Path.GetTempPath(), "WelvarixStrImgRes");
            // The temp folder is shared by every run and reused; File.Create overwrites a copy
            // left by an earlier run.
            Directory.CreateDirectory(folder);
            using (Stream table = typeof(WelvarixLanguageHelper).Assembly.GetManifestResourceStream("Welvarix.Controls.WelvarixStrImgRes.resources"))
            using (FileStream file = File.Create(Path.Combine(folder, "WelvarixStrImgRes.resources")))
                table.CopyTo(file);
            // The lookups asserted below run after this file-based manager is registered as the
            // neutral strings.
            ResourceService.RegisterNeutralStrings(ResourceManager.CreateFileBasedResourceManager("WelvarixStrImgRes", folder, null));

            // The key is looked up under the given prefix: "DataType" comes back as the table's
            // "Data Type", while "Button" comes back as the key itself.
            Assert.Equal("Data Type", WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.ToolBase.OpenGUI.Controls", "DataType"));
            Assert.Equal("Button", WelvarixLanguageHelper.GetCurrentLanguageValue("Welvarix.ToolBase.OpenGUI.Controls", "Button"));
            // The second argument is a fallback. "Cancel" differs from both the fallback "-" and
            // the full key, so it comes from the table.
            Assert.Equal("Cancel", WelvarixControlLanguage.GetString("Welvarix.FrameBase.ScriptEngine.Cancel", "-"));
            Assert.Equal("OK", WelvarixControlLanguage.GetString("Welvarix.FrameBase.ScriptEngine.OK", "OK"));
        }

        [Fact]
        public void FileFilterFollowsTheFileType()
        {
            // Each filter is a chain of "description|patterns" pairs joined by "|", the form file
            // dialogs take.
            Assert.Equal("Exe files (*.exe)|*.exe|Bat files (*.bat)|*.bat", TargetFilePopWindowHelper.GetTargetFileFilter(TargetFileType.ExeceFile));
            Assert.Equal("Prt files|*.prt;*..CATPart;*.CATProduct;*.*", TargetFilePopWindowHelper.GetTargetFileFilter(TargetFileType.EntityFile));
            Assert.Equal("Script|*.vb;*.vbs;*.catvbs;*.pcl;*.apdl;*.mac;*.txt;*.*", TargetFilePopWindowHelper.GetTargetFileFilter(TargetFileType.ScriptFile));
            // A TargetFileType made from a bare number gets the catch-all filter "*.*".
            Assert.Equal("*.*", TargetFilePopWindowHelper.GetTargetFileFilter((TargetFileType)9));
        }
    }
}
