// Placeholder: the Dorlario logo art is not in this repository. QLogo_weiss_DORLARIO_RGB.png beside this file
// is a blank image, embedded in the assembly, that stands in for the logo until the real art is added.
namespace Dorlario.MachineLicenceManagement.Properties
{
    internal static class Resources
    {
        /// <summary>
        /// Each access builds a new Bitmap from the embedded resource, and the caller owns and
        /// disposes it.
        /// </summary>
        internal static System.Drawing.Bitmap QLogo_weiss_DORLARIO_RGB => new System.Drawing.Bitmap(typeof(Resources), "QLogo_weiss_DORLARIO_RGB.png");
    }
}
