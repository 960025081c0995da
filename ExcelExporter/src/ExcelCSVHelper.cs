using System.IO;
using System.Text;

namespace Net.DalbeTor.SOLLETIX.Datapage.ExcelExporter
{
    /// <summary>
    /// Writes a value grid as a comma-separated file; items holding a comma, a quote or a line
    /// break are quoted.
    /// </summary>
    public static class ExcelCSVHelper
    {
        public static void SaveCSVFile(string fileName, object[,] values)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < values.GetLength(0); i++)
            {
                for (int j = 0; j < values.GetLength(1); j++)
                {
                    string text = values[i, j] == null ? string.Empty : values[i, j].ToString();
                    if (text.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
                    {
                        text = "\"" + text.Replace("\"", "\"\"") + "\"";
                    }
                    sb.Append(j == 0 ? text : "," + text);
                }
                sb.Append("\r\n");
            }
            File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
        }
    }
}
