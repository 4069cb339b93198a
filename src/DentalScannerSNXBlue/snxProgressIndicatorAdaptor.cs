using System;
using System.Runtime.InteropServices;
using snx;

namespace DentalScannerSNXBlue
{
    /// <summary>
    /// The device's progress indicator for the plug-in. The device calls the three entries of the
    /// ProgressIndicator at its start; they reach the plug-in through the ScannerHandle that
    /// Module1 keeps. Made by Create and freed by Destroy.
    /// </summary>
    public unsafe struct snxProgressIndicatorAdaptor
    {
        public ProgressIndicator m_indicator;
        public ScannerHandle m_scanner;

        public static snxProgressIndicatorAdaptor* Create(DentalScannerSNXBlue scanner)
        {
            snxProgressIndicatorAdaptor* p = (snxProgressIndicatorAdaptor*)Marshal.AllocHGlobal(sizeof(snxProgressIndicatorAdaptor));
            p->m_indicator.setUpper = (delegate*<void*, Int32, void>)&SetUpper;
            p->m_indicator.setPos = (delegate*<void*, Int32, void>)&SetPos;
            p->m_indicator.isCancelled = (delegate*<void*, Int32>)&IsCancelled;
            Module1.ScannerHandleInit(&p->m_scanner);
            Module1.ScannerHandleSet(&p->m_scanner, scanner);
            return p;
        }

        public static void Destroy(snxProgressIndicatorAdaptor* p)
        {
            Module1.ScannerHandleFree(&p->m_scanner);
            Marshal.FreeHGlobal((IntPtr)p);
        }

        static void SetUpper(void* p, Int32 upper)
        {
            Module1.ScannerHandleGet(&((snxProgressIndicatorAdaptor*)p)->m_scanner)._snxProgressIndicatorSetUpper(upper);
        }

        static void SetPos(void* p, Int32 pos)
        {
            Module1.ScannerHandleGet(&((snxProgressIndicatorAdaptor*)p)->m_scanner)._snxProgressIndicatorSetPos(pos);
        }

        static Int32 IsCancelled(void* p)
        {
            return Module1.ScannerHandleDereference(&((snxProgressIndicatorAdaptor*)p)->m_scanner).IsKillDoAsyncPending() ? 1 : 0;
        }
    }
}
