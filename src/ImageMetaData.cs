/*
 * Loads an image once, keeps its EXIF property items by tag ID, and answers the date taken, camera
 * maker and GPS position as strings. The ASCII items are decoded directly, while latitude and
 * longitude are assembled from three rationals plus a hemisphere reference item. Any missing or
 * malformed item gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;

namespace Sync
{
    /// <summary>
    /// Reads the EXIF items of an image. The file is read once in the constructor and closed again;
    /// a file that is no image throws there.
    /// </summary>
    internal class ImageMetaData
    {
        /// <summary>
        /// Tag IDs from the EXIF standard; the four GPS IDs are those of the GPS directory as GDI+
        /// reports them.
        /// </summary>
        private const int ExifMake = 0x010F;
        private const int ExifDateTimeOriginal = 0x9003;
        private const int GpsLatitudeRef = 0x0001;
        private const int GpsLatitude = 0x0002;
        private const int GpsLongitudeRef = 0x0003;
        private const int GpsLongitude = 0x0004;

        /// <summary>
        /// Keyed by tag ID; if an ID occurs twice, the later item replaces the earlier one.
        /// </summary>
        private readonly Dictionary<int, PropertyItem> items = new Dictionary<int, PropertyItem>();

        public ImageMetaData(string imagePath)
        {
            // Disposing the image releases the file as soon as the items have been collected.
            using (Image image = Image.FromFile(imagePath))
            {
                foreach (PropertyItem item in image.PropertyItems)
                {
                    items[item.Id] = item;
                }
            }
        }

        public string DateTaken()
        {
            return AsciiValue(ExifDateTimeOriginal);
        }

        public string CameraMaker()
        {
            return AsciiValue(ExifMake);
        }

        public string GPSLatitude()
        {
            return Degrees(GpsLatitude, GpsLatitudeRef, "S");
        }

        public string GPSLongitude()
        {
            return Degrees(GpsLongitude, GpsLongitudeRef, "W");
        }

        private string AsciiValue(int id)
        {
            PropertyItem item;
            // Both a missing tag and a tag without data give "", never null.
            if (!items.TryGetValue(id, out item) || item.Value == null)
            {
                return "";
            }
            // EXIF ASCII values end in a NUL, which is trimmed together with any padding spaces.
            return Encoding.ASCII.GetString(item.Value).TrimEnd('\0').Trim();
        }

        /// <summary>
        /// Degrees, minutes and seconds as three rationals, turned into signed decimal degrees.
        /// </summary>
        private string Degrees(int id, int refId, string negativeRef)
        {
            PropertyItem item;
            // Three rationals of eight bytes each need at least 24 bytes; anything shorter gives
            // "".
            if (!items.TryGetValue(id, out item) || item.Value == null || item.Value.Length < 24)
            {
                return "";
            }
            double degrees = 0;
            for (int part = 0; part < 3; part++)
            {
                // Numerator and denominator are read in the machine's byte order from an 8-byte
                // slot.
                uint numerator = BitConverter.ToUInt32(item.Value, part * 8);
                uint denominator = BitConverter.ToUInt32(item.Value, part * 8 + 4);
                // A zero denominator makes that part count as zero rather than dividing by zero.
                if (denominator != 0)
                {
                    // For 33/1, 51/1 and 2448/100 the sum is 33 + 51/60 + 24.48/3600 = 33.8568.
                    degrees += (double)numerator / denominator / Math.Pow(60, part);
                }
            }
            // A "S" latitude or "W" longitude reference turns 33.8568 into -33.8568.
            if (AsciiValue(refId) == negativeRef)
            {
                degrees = -degrees;
            }
            // Invariant culture keeps the decimal point as "." whatever the machine's locale.
            return degrees.ToString(CultureInfo.InvariantCulture);
        }
    }
}
