using System.Runtime.CompilerServices;
using System.Text;

namespace QUABEVIK.Tests
{
    internal static class Setup
    {
        /// <summary>
        /// The program runs on .NET Framework, which has the Windows code pages the devices use.
        /// </summary>
        [ModuleInitializer]
        internal static void CodePages()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
