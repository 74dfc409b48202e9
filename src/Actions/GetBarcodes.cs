/*
 * Reads all stored barcodes from the clicker and puts their serialised form and count on the post.
 * The response is not used.
 */
using Jaltedex.Clicker;
using Jaltedex.Communication;
using Microsoft.Practices.Unity;

namespace Jaltedex.CTDS.Actions
{
    public class GetBarcodes : ClientAction
    {
        [Dependency]
        public IClicker Clicker { get; set; }

        public override void Perform(ResponseDataBlob response, PostDataBlob post)
        {
            var barcodes = Clicker.ReadBarcodes();
            post.BarCodes = new BarcodesData(barcodes.Serialize(), barcodes.Count);
        }
    }
}
