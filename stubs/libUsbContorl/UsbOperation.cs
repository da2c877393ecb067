// Replacement for the vendor's USB printer library, with only the members Form1 calls.
// Printer devices are the files named lp* in /dev/usb (sorted by name), or in the folder
// that the environment variable USB_PRINTER_DIR names; a link opens one for appending.
using System;
using System.Collections.Generic;
using System.IO;

namespace libUsbContorl
{
    public class UsbOperation
    {
        public List<string> mCurrentDevicePath = new List<string>();
        public int USBPortCount;
        private FileStream port;

        public void FindUSBPrinter()
        {
            string dir = Environment.GetEnvironmentVariable("USB_PRINTER_DIR") ?? "/dev/usb";
            mCurrentDevicePath.Clear();
            if (Directory.Exists(dir))
            {
                mCurrentDevicePath.AddRange(Directory.GetFiles(dir, "lp*"));
                mCurrentDevicePath.Sort(StringComparer.Ordinal);
            }
            USBPortCount = mCurrentDevicePath.Count;
        }

        public bool LinkUSB(int index)
        {
            if (index < 0 || index >= mCurrentDevicePath.Count)
            {
                return false;
            }
            try
            {
                port = new FileStream(mCurrentDevicePath[index], FileMode.Open, FileAccess.Write);
                if (port.CanSeek)
                {
                    port.Seek(0, SeekOrigin.End);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SendData2USB(byte[] data, int length)
        {
            try
            {
                port.Write(data, 0, length);
                port.Flush();
            }
            catch (IOException)
            {
                // A device drops the bytes it refused; the file is let go with them, so the close
                // that follows does not fail on them again.
                try { port.Close(); } catch (IOException) { }
                port = null;
                throw;
            }
        }

        public void CloseUSBPort()
        {
            if (port != null)
            {
                port.Close();
                port = null;
            }
        }
    }
}
