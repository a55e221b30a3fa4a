/*
 * Holds a small set of settings (motto, ad keywords, country and postal codes, a few flags, a
 * number and a date) and stores them as XML in the application's isolated storage.
 * DeserializeOrSetDefaults reads the file from the Constants.DirectoryName folder when it exists
 * and otherwise returns a new instance carrying the field defaults. Serialize stamps Date with the
 * current time and rewrites that file. Both methods go through XmlSerializer, which works on the
 * public read/write properties declared here.
 */
namespace ProSpeed_Wavecraft
{
    using System;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Xml.Serialization;

    public class RemoteSettings
    {
        /// <summary>
        /// File name inside Constants.DirectoryName; both methods build the full path by joining
        /// the two with a backslash.
        /// </summary>
        public const string FILENAME = "remotesettings.xml";

        private string _adKeywords = "racing;water;sport";
        private string _countryCode = "";
        /// <summary>
        /// Stays DateTime.MinValue until Serialize stamps it with the current time.
        /// </summary>
        private DateTime _date = DateTime.MinValue;
        private string _motto = "DEFAULT";
        private string _postalCode = "";
        private bool _useLocationForAds = true;

        public bool UseLocationForAds
        {
            get { return _useLocationForAds; }
            set { _useLocationForAds = value; }
        }

        public string Motto
        {
            get { return _motto; }
            set { _motto = value; }
        }

        public string AdKeywords
        {
            get { return _adKeywords; }
            set { _adKeywords = value; }
        }

        public bool SetCountryCode { get; set; }

        public string CountryCode
        {
            get { return _countryCode; }
            set { _countryCode = value; }
        }

        public bool SetPostalCode { get; set; }

        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        public int InverseP { get; set; }

        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        /// <summary>
        /// Returns the stored settings only when both the folder and the file exist. A missing
        /// folder or file, or any exception while opening or parsing, yields a new instance with
        /// the field defaults instead of an error.
        /// </summary>
        public static RemoteSettings DeserializeOrSetDefaults()
        {
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(Constants.DirectoryName) &&
                        storage.FileExists(Constants.DirectoryName + "\\" + FILENAME))
                    {
                        using (IsolatedStorageFileStream stream = storage.OpenFile(Constants.DirectoryName + "\\" + FILENAME, FileMode.Open, FileAccess.Read))
                        {
                            var serializer = new XmlSerializer(typeof(RemoteSettings));
                            // XmlSerializer creates the object through the default constructor and
                            // then sets only the elements present in the file, so properties
                            // absent from the stored XML keep their field defaults.
                            var settings = (RemoteSettings)serializer.Deserialize(stream);
                            return settings;
                        }
                    }
                }
                return new RemoteSettings();
            }
            catch (Exception)
            {
                return new RemoteSettings();
            }
        }

        public void Serialize()
        {
            // Date is set before the try, so it changes on this instance even if writing to
            // storage fails.
            Date = DateTime.Now;
            // Any exception from storage access or serialization is caught below and not rethrown,
            // so the caller gets nothing to check.
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // An existing file is deleted first and the folder is created when absent, so
                    // CreateFile below writes into a fresh file.
                    if (storage.DirectoryExists(Constants.DirectoryName))
                    {
                        if (storage.FileExists(Constants.DirectoryName + "\\" + FILENAME))
                        {
                            storage.DeleteFile(Constants.DirectoryName + "\\" + FILENAME);
                        }
                    }
                    else
                    {
                        storage.CreateDirectory(Constants.DirectoryName);
                    }

                    using (IsolatedStorageFileStream stream = storage.CreateFile(Constants.DirectoryName + "\\" + FILENAME))
                    {
                        // GetType() serializes the runtime type of this instance, whereas loading
                        // always asks for RemoteSettings.
                        var serializer = new XmlSerializer(GetType());
                        serializer.Serialize(stream, this);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
