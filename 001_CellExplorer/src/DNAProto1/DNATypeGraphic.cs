using System.Windows.Controls;

namespace DNAProto1
{
    /// <summary>
    /// The graphic of a DNA base, which carries the base's type so it can be read back from the
    /// sprite.
    /// </summary>
    public class DNATypeGraphic : ContentControl
    {
        public DNAPair.DNABaseType DNAType { get; set; }
    }
}
