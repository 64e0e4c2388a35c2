/*
 * Plain data holder for one offer: an id plus display text and an image.
 */
namespace Pirates.Records.Initialization {
    public class OfferDetailRecord {
        public int id;
        public string image;
        public string name;
        public string slogan;
        public string description;
    }
}
