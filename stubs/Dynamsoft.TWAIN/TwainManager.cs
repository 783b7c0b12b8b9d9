// Stand-in for the Dynamsoft TWAIN library (TwainManager, IAcquireCallback and its enums): a
// plain scanner whose feeder is a folder of page images. TWAIN_FEEDER_FOLDER names the folder;
// without it there is no source. TWAIN_SOURCE_NAME is the source's name (so that a scanner
// profile can match it). It drives no device, shows no dialog and judges no licence key.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Dynamsoft.TWAIN.Enums;
using Dynamsoft.TWAIN.Interface;

namespace Dynamsoft.TWAIN
{
    public class TwainManager : IDisposable
    {
        private readonly string m_feeder = Environment.GetEnvironmentVariable("TWAIN_FEEDER_FOLDER");
        private bool m_selected;
        private bool m_open;

        public TwainManager(string licenseKey)
        {
        }

        public short SourceCount
        {
            get { return (short)(Directory.Exists(m_feeder) ? 1 : 0); }
        }

        public string CurrentSourceName
        {
            get { return m_selected ? Environment.GetEnvironmentVariable("TWAIN_SOURCE_NAME") ?? "TWAIN Stand-in Scanner" : ""; }
        }

        public short LogLevel { get; set; }
        public bool IfShowUI { get; set; }
        public bool IfShowIndicator { get; set; }
        public bool IfAutoBright { get; set; }
        public bool IfAutoFeed { get; set; }
        public bool IfDuplexEnabled { get; set; }
        public bool IfFeederEnabled { get; set; }
        public short PageSize { get; set; }
        public float Resolution { get; set; }
        public float Brightness { get; set; }
        public float Contrast { get; set; }
        public TWICapPixelType PixelType { get; set; }

        /// <summary>
        /// The one source is chosen when there is one.
        /// </summary>
        public bool SelectSource()
        {
            m_selected = SourceCount > 0;
            return m_selected;
        }

        public bool OpenSource()
        {
            m_open = m_selected;
            return m_open;
        }

        public bool CloseSource()
        {
            m_open = false;
            return true;
        }

        /// <summary>
        /// The stand-in shows no window, so the handle is not kept.
        /// </summary>
        public void SetWindowHandle(IntPtr handle)
        {
        }

        /// <summary>
        /// The stand-in accepts every capability; its pages are the feeder's images as they are.
        /// </summary>
        public bool SetCapItems(int capability, int value)
        {
            return true;
        }

        /// <summary>
        /// Feeds every image of the folder, in name order, to the callback, then ends the session.
        /// </summary>
        public bool AcquireImage(IAcquireCallback callback)
        {
            if (!m_open)
            {
                callback.OnTransferError();
                return false;
            }

            callback.OnPreAllTransfers();
            foreach (string file in Directory.GetFiles(m_feeder).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (!callback.OnPreTransfer())
                    continue;

                Bitmap page;
                using (Image image = Image.FromFile(file))
                    page = new Bitmap(image);

                if (!callback.OnPostTransfer(page, Path.GetFileName(file)))
                    break;
            }
            callback.OnPostAllTransfers();
            return true;
        }

        public void Dispose()
        {
            m_open = false;
            m_selected = false;
        }
    }
}

namespace Dynamsoft.TWAIN.Interface
{
    public interface IAcquireCallback
    {
        void OnPreAllTransfers();
        bool OnPreTransfer();
        bool OnPostTransfer(Bitmap bit, string info);
        void OnPostAllTransfers();
        void OnTransferError();
    }
}

namespace Dynamsoft.TWAIN.Enums
{
    public enum TWElementsSize : short
    {
        TWSS_NONE = 0,
        TWSS_USLETTER = 3
    }

    public enum TWICapPixelType : short
    {
        TWPT_BW = 0,
        TWPT_GRAY = 1,
        TWPT_RGB = 2
    }
}
