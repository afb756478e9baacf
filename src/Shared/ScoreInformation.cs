/*
 * Serializes the score as element text and the level as an attribute, e.g. <Score
 * Level="3">120</Score>.
 */
namespace Assets.Scripts.Shared
{
	using System.Xml.Serialization;

    public class ScoreInformation
    {
		[XmlText]
        public long Score;

		[XmlAttribute("Level")]
		public long Level;
    }
}
