using System;
using System.Linq;
using System.Text;
using System.Reflection;
using Microsoft.Win32;
using License;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Globalization;

namespace WellaRio
{
    public class TrialHelper
    {
        public static int GetDaysLeft()
        {
            License.License license = License.LicenseManager.GetLicense();

            // return (1 to 30): full trial started, 30 days left
            // return -1: trial expired
            // return 0: license is not a Full Trial type
            if( license.type != LicenseType.FullTrial )
            {
                return 0; // if the license is already activated (not Full Trial)
            }

            int days = 0;

            try
            {
                // Any missing key, missing value or non-byte value throws here and is caught below
                // as an expired trial.
                byte[] b = (byte[])Registry.CurrentUser.OpenSubKey( "Software" ).OpenSubKey( "Green Bar Charts" ).OpenSubKey( string.Format( "{0}.{1}", Assembly.GetExecutingAssembly().GetName().Version.Major, Assembly.GetExecutingAssembly().GetName().Version.Minor ) ).GetValue( "trial" );

                for( int i = 0; i < b.Length; i++ )
                {
                    // XOR with a single fixed byte; applying it a second time restores the stored
                    // bytes.
                    b[i] ^= 0x62;
                }

                string date = Encoding.UTF8.GetString( b.ToArray() );
                DateTime d = DateTime.Parse( date, CultureInfo.InvariantCulture );

                // Because of Math.Abs, a stored date in the future also uses up days. For example,
                // 12 days either side of now gives 18.
                days = 30 - Math.Abs( (int)( d - DateTime.Now ).TotalDays );
            }
            catch
            {
                // Any parse or registry failure counts as expired, because callers treat every
                // negative value as expired.
                return -1; // -1: in registry we do not have trial record
            }

            // This can drop below -1 once more than 30 days have passed. IsLicenseExpired still
            // reports it as expired.
            return days;
        }

        public static bool IsLicenseExpired()
        {
            int days = GetDaysLeft();
            return days < 0;
        }
    }
}
