/*
 * Pairs a short and a long name, and shows the short one whenever the item is turned into text.
 */
namespace Cribbage2D
{
    public class SoundListItem
    {
        public string ShortName;
        public string LongName;
        public SoundListItem(string ShortName, string LongName)
        {
            this.ShortName = ShortName;
            this.LongName = LongName;
        }

        public override string ToString()
        {
            return ShortName;
        }
    }

    
}
