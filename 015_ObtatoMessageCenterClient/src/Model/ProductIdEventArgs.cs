/*
 * Event data carrying a product id, which may be null.
 */
namespace Obtato.MessageCenter.Client.Model
{
    using System;

    public class ProductIdEventArgs : EventArgs
    {
        public ProductIdEventArgs(int? productId)
        {
            this.ProductId = productId;
        }

        public int? ProductId { get; private set; }
    }
}
