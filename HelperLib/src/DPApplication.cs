using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Principal;
using System.Windows;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// ErrorReport is the crash reporter itself and does not get the crash handler.
    /// </summary>
    public enum DPApplicationType
    {
        DataPage,
        DataPageOperator,
        LinearDataPage,
        DataPageWebReporter,
        DataPageWebReporterDesigner,
        ErrorReport
    }

    public enum SoundsCategory
    {
        Startup
    }

    public class AppLanguage
    {
        public string Key { get; set; }
    }

    /// <summary>
    /// Application-wide services: folders, licence state, resources and value conversions.
    /// </summary>
    public class DPApplication
    {
        private const int HaspFeatureProp = 1;
        private const int HaspFeatureDP = 2;
        private const double ZeroTolerance = 1e-12;

        private static DPApplication _current = new DPApplication();
        private static bool _isInitialized = false;

        public static DPApplication Current
        {
            get { return _current; }
        }

        public void Initialize(DPApplicationType applicationType)
        {
            ApplicationType = applicationType;
            // The current UI culture name, such as "en-US", is passed along with the registry
            // lookup.
            CurrentLanguage = new AppLanguage { Key = (string)DPReg.GetValue(null, "CurrentLanguage", CultureInfo.CurrentUICulture.Name) };
            ForceCreateDirectory(AppDataDirectory);
            if (applicationType != DPApplicationType.ErrorReport)
            {
                // A crash of the program itself starts the error report; the error report does not
                // start itself.
                CrashReportMsgEvent.Default.Initialize();
            }
            // Set last, so GetAppResource returns keys unchanged until Initialize has finished.
            _isInitialized = true;
        }

        public AppLanguage CurrentLanguage { get; private set; }

        /// <summary>
        /// Logs in to the licence key; false when the key or its product feature is missing.
        /// </summary>
        public bool LoginAndAddRef()
        {
            // Every read of IsPropOk logs in to the licence key again.
            if (!IsPropOk)
            {
                ExceptionHandler.ThrowException(GetAppResource("strNotFoundHasp"), true);
                return false;
            }
            return true;
        }

        public static DPApplicationType ApplicationType { get; private set; }

        public static bool NeedQueryExitProduct { get; set; } = true;

        #region Licence

        public static bool IsPropOk
        {
            get { int seats; return Hasp.HaspKey.Login(HaspFeatureProp, out seats) == Hasp.HaspStatus.StatusOk; }
        }

        public static bool IsE
        {
            get { int seats; return Hasp.HaspKey.Login(HaspFeatureProp, out seats) == Hasp.HaspStatus.FeatureExpired; }
        }

        public static bool IsDP
        {
            get { int seats; return Hasp.HaspKey.Login(HaspFeatureDP, out seats) == Hasp.HaspStatus.StatusOk; }
        }

        public static int MaxProp
        {
            // The seat count is returned whatever status the login reports.
            get { int seats; Hasp.HaspKey.Login(HaspFeatureProp, out seats); return seats; }
        }

        #endregion

        #region Folders and files

        public static string AppDataDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentedorAssoc", "DataPage+"); }
        }

        public static string CurrentDirectory
        {
            // Without a trailing separator, so callers append with Path.Combine or a separator of
            // their own.
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); }
        }

        public static string ForceCreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        public static void ForceCreateDirectoryEx(string path)
        {
            // Only the parent folder of the file path is created. Path.GetDirectoryName returns
            // null for a root path, and CreateDirectory then throws.
            ForceCreateDirectory(Path.GetDirectoryName(path));
        }

        public static string GetFullDirectory(string path)
        {
            return Path.IsPathRooted(path) ? path : Path.Combine(CurrentDirectory, path);
        }

        public static long GetFileSize(string file)
        {
            return new FileInfo(file).Length;
        }

        public static void Pump(Stream input, Stream output)
        {
            input.CopyTo(output);
        }

        /// <summary>
        /// Returns a resource compiled into the assembly's ".g.resources" table, looked up by its path.
        /// </summary>
        public static Stream GetDictionaryEntryStream(string name, Assembly assembly)
        {
            // The table is named after the assembly, for example "HelperLib.g.resources"; null
            // when it is missing.
            using (Stream table = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            {
                if (table == null)
                {
                    return null;
                }
                using (ResourceReader reader = new ResourceReader(table))
                {
                    foreach (DictionaryEntry entry in reader)
                    {
                        // The match ignores case, and the first matching entry wins.
                        if (string.Equals((string)entry.Key, name, StringComparison.OrdinalIgnoreCase))
                        {
                            // The copy outlives the reader and table, which are disposed when the
                            // method returns.
                            MemoryStream result = new MemoryStream();
                            ((Stream)entry.Value).CopyTo(result);
                            result.Position = 0;
                            return result;
                        }
                    }
                }
            }
            return null;
        }

        public static Stream GetResourceStream(string uri)
        {
            return Application.GetResourceStream(new Uri(uri, UriKind.Relative)).Stream;
        }

        /// <summary>
        /// Converts a CoreView .cto file to its XML form in tempDir and returns the XML file's path.
        /// </summary>
        public static string ConvertCtoToCoreviewXmlFile(string ctoFile, string tempDir)
        {
            return Net.DalbeTor.SOLLETIX.Datapage.CoreviewConverter.CoreviewXmlConverter.Convert(ctoFile, tempDir);
        }

        #endregion

        #region User interface

        /// <summary>
        /// Looks the key up in the running WPF application's resources; the key itself when not found.
        /// </summary>
        public static string GetAppResource(string key)
        {
            // Before Initialize the key itself is returned, even when the application has the
            // resource.
            object value = _isInitialized ? FindAppResource(key) : null;
            return value == null ? key : value.ToString();
        }

        private static object FindAppResource(string key)
        {
            return Application.Current == null ? null : Application.Current.TryFindResource(key);
        }

        public static bool? ShowDialog(Window dlg)
        {
            return ShowDialog(dlg, true);
        }

        /// <summary>
        /// Shows the dialog modally, owned by the main window when setOwner is true.
        /// </summary>
        public static bool? ShowDialog(Window dlg, bool setOwner)
        {
            // WPF throws when a window is made its own owner or when the owner has never been
            // shown, so both cases are skipped.
            if (setOwner && Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow != dlg && Application.Current.MainWindow.IsVisible)
            {
                dlg.Owner = Application.Current.MainWindow;
            }
            return dlg.ShowDialog();
        }

        /// <summary>
        /// Asks whether to exit while NeedQueryExitProduct is set; true to exit, false to stay.
        /// </summary>
        public static bool? ExitProduct()
        {
            if (!NeedQueryExitProduct)
            {
                return true;
            }
            // "No" is the default, and any answer other than Yes keeps the application running.
            if (MessageBox.Show("Do you want to exit?", GetAppResource("strExitProdCaption"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return false;
            }
            // Cleared so that later calls exit without asking again.
            NeedQueryExitProduct = false;
            return true;
        }

        public static void PlaySounds(SoundsCategory category)
        {
            string file = Path.Combine(CurrentDirectory, "Sounds", category + ".wav");
            if (File.Exists(file))
            {
                // Play returns at once and the sound plays in the background. A missing file stays
                // silent.
                new System.Media.SoundPlayer(file).Play();
            }
        }

        public static IEnumerable<ChartTypeMetadata> ChartTypeList { get; set; }

        public static bool IsAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        #endregion

        #region Values

        /// <summary>
        /// The value with the configured number of decimals; empty when missing.
        /// </summary>
        public static string GetValueString(double? value)
        {
            return GetValueString(value, SystemOptions.Current.SystemGeneralParams.RegDecimals.Value);
        }

        public static string GetValueString(double? value, int decimals)
        {
            // With 2 decimals, 3.14159 gives "3.14", using the current culture's decimal
            // separator.
            return value.HasValue ? value.Value.ToString("F" + decimals) : string.Empty;
        }

        public static object ParseEnum(Type enumType, string value, object defaultValue, bool ignoreCase)
        {
            try
            {
                // A null, empty or undefined name gives defaultValue instead of an exception.
                return Enum.Parse(enumType, value, ignoreCase);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static double? ToDouble(string value)
        {
            double result;
            // Invariant culture, so "1.5" parses and "1,5" does not.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return null;
        }

        public static bool IsDoubleValue(string value)
        {
            return ToDouble(value).HasValue;
        }

        public static bool IsIntValue(string value)
        {
            int result;
            // Uses the current culture and accepts whole numbers only, so "1.5" is false.
            return int.TryParse(value, out result);
        }

        /// <summary>
        /// A missing value counts as zero.
        /// </summary>
        public static bool IsZero(double? value)
        {
            // With tolerance 1e-12, 1e-13 counts as zero.
            return Math.Abs(value ?? 0) < ZeroTolerance;
        }

        public static bool IsNotZero(double? value)
        {
            return !IsZero(value);
        }

        public static int Sign(double value)
        {
            return IsZero(value) ? 0 : Math.Sign(value);
        }

        /// <summary>
        /// Excel column letters from a zero-based index: 0 gives "A", 26 gives "AA".
        /// </summary>
        public static string ConvertIntToColumnName(int index)
        {
            string name = string.Empty;
            // index 27: i=28 adds 'B', then i=1 adds 'A', giving "AB".
            for (int i = index + 1; i > 0; i = (i - 1) / 26)
            {
                name = (char)('A' + (i - 1) % 26) + name;
            }
            return name;
        }

        public static int ConvertColumnNameToInt(string name)
        {
            int index = 0;
            foreach (char c in name.ToUpperInvariant())
            {
                // "AB" gives 1*26+2=28, which returns 27. Characters are not checked, and an empty
                // name gives -1.
                index = index * 26 + (c - 'A' + 1);
            }
            return index - 1;
        }

        public static string ConvertListToString<T>(List<T> items)
        {
            // Invariant formatting keeps the "." decimal separator, so ConvertStringToDoubleList
            // reads the text back.
            return items == null ? string.Empty : string.Join(",", items.Select(p => Convert.ToString(p, CultureInfo.InvariantCulture)));
        }

        public static List<string> ConvertStringToList(string value)
        {
            // Empty entries are kept: "1,,2" gives three items.
            return string.IsNullOrEmpty(value) ? new List<string>() : value.Split(',').ToList();
        }

        /// <summary>
        /// Splits at runs of white space: "AX  NOMINAL" gives "AX" and "NOMINAL".
        /// </summary>
        public static List<string> ConvertStringToListWithoutSpace(string value)
        {
            // A null separator splits at any white-space character.
            return (value ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static List<int> ConvertStringToIntList(string value)
        {
            // An empty entry, such as in "1,,2", makes int.Parse throw FormatException.
            return ConvertStringToList(value).Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToList();
        }

        public static List<double> ConvertStringToDoubleList(string value)
        {
            return ConvertStringToList(value).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToList();
        }

        #endregion
    }
}
