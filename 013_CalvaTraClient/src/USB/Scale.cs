/*
 * Reads a settled weight from a USB HID scale and returns it in pounds, ounces or grams.
 * GetSettledWeight opens the device by vendor and product id through Connect and polls reports
 * until one is flagged stable. It then disconnects and decodes the last report, held in the static
 * reading field, and converts the units. The device and the report are shared static state, so a
 * new connection replaces the previous one for every caller.
 */
using NLog;
using System;
using System.Linq;
using System.Threading;
using HidLibrary;
using Microsoft.Win32.SafeHandles;

namespace CalvaTra.Client.USB
{
    /// <summary>
    /// These values match the unit byte at report index 2. Any other byte falls to the default
    /// branches below and yields zero.
    /// </summary>
    internal enum ScaleUnit
    {
        Grams = 0x02,
        Ounces = 0x0B,
        Pounds = 0x0C
    }

    public static class Scale
    {
        private static HidDevice scale;

        private static HidDeviceData reading;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static Boolean IsConnected
        {
            get
            {
                return scale != null && scale.IsConnected;
            }
        }

        public static Boolean Connect(String vendorId, String productId)
        { 
            // Ids are hexadecimal strings; for example "0922" parses to 2338. Invalid hex throws,
            // and when several devices match, only the first is used.
            HidDevice[] scales = HidDevices.Enumerate(Convert.ToInt32(vendorId, 16), Convert.ToInt32(productId, 16)).Cast<HidDevice>().ToArray();

            if (scales.Length == 0)
            {
                return false;
            }
            else
            {
                return Scale.Connect(scales[0]);
            }
        }

        public static Boolean Connect(HidDevice device)
        {
            scale = device;

            const int maxRetries = 10;

            int counter = 0;

            scale.OpenDevice();

            // Waits for up to ten 50 ms polls, about half a second, for the device to report open
            // before giving up.
            while (scale.IsConnected == false && counter < maxRetries)
            {
                Thread.Sleep(50);
                counter++;
            }

            return scale.IsConnected;
        }

        public static void Disconnect()
        {
            if (scale != null && scale.IsConnected)
            {
                scale.CloseDevice();
                scale.Dispose();
            }
        }

        public static Single GetSettledWeight(String venderId, String productId, String unit)
        {
            Decimal value;
            Boolean stable = false;

            if (Scale.Connect(venderId, productId))
            {
                // Retry while scale is unstable up to ten times
                for (Int32 i = 0; i < 10 && !stable; i++)
                {
                    // Each read waits up to 250 ms. The report is stored in the static field so it
                    // can still be decoded after Disconnect.
                    reading = scale.Read(250);

                    // Is this a weight reading? && Is this stable weight?
                    stable = reading.Data[0x01]== 0x04;

                    if (!stable)
                    {
                        Thread.Sleep(50);
                    }
                }

                Disconnect();
            }
            else
            {
                return 0.0f;
            }

            if (!stable)
            {
                return 0.0f;
            }
            
            // The weight is a little-endian 16-bit count in bytes 4 and 5, scaled by the signed
            // exponent in byte 3. For example, bytes 16 and 1 give 272, and exponent byte 0xFF
            // becomes -1, so the weight is 27.2.
            value = Convert.ToDecimal(reading.Data[0x04]) + (Convert.ToDecimal(reading.Data[0x05]) * 256);

            Int16 decimals = Convert.ToInt16((SByte)reading.Data[0x03]);

            value *= (Decimal)Math.Pow(10, decimals);

            ScaleUnit u = (ScaleUnit)Convert.ToInt16(reading.Data[0x02]);

            if(logger.IsDebugEnabled)
            {
                logger.Debug(String.Format("Scale Unit: {0} | Value: {1} | Decimal Places: {2} | Raw Data: {3}", u.ToString(), value, decimals, String.Join("*", reading.Data)));
            }

            // Only the first two letters of the requested unit matter, ignoring case, so "LBS"
            // selects pounds. A string shorter than two characters throws, and any unknown prefix
            // gives zero. For example, 27.2 grams requested as "lb" becomes about 0.05997.
            switch (unit.Substring(0, 2).ToLower())
            {
                case "lb":
                    switch (u)
                    {
                        case ScaleUnit.Grams:
                            value *= 0.00220462M;
                            break;
                        case ScaleUnit.Ounces:
                            value /= 16.0M;
                            break;
                        case ScaleUnit.Pounds:
                            break;
                        default:
                            value = 0.0M;
                            break;
                    }
                    break;
                case "oz":
                    switch (u)
                    {
                        case ScaleUnit.Grams:
                            value *= 0.035274M;
                            break;
                        case ScaleUnit.Ounces:
                            break;
                        case ScaleUnit.Pounds:
                            value *= 16.0M;
                            break;
                        default:
                            value = 0.0M;
                            break;
                    }
                    break;
                case "gm":
                    switch (u)
                    {
                        case ScaleUnit.Grams:
                            break;
                        case ScaleUnit.Ounces:
                            value *= 28.3495M;
                            break;
                        case ScaleUnit.Pounds:
                            value *= 453.592M;
                            break;
                        default:
                            value = 0.00M;
                            break;
                    }
                    break;
                default:
                    value = 0.0M;
                    break;
            }

            // Decimal arithmetic holds the conversion until this final narrowing to single
            // precision.
            return Convert.ToSingle(value);
        }
    }
}
