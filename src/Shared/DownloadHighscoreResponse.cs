/*
 * Reply to GetHighscores: the player's rank as an attribute plus a Top50 element of Entry items,
 * each with rank, name, score, level and a timestamp as attributes.
 */
namespace Assets.Scripts.Shared
{
	using System.Collections.Generic;
	using System.Xml.Serialization;

	[XmlRoot("DHR")]
	public class DownloadHighscoreResponse
	{
		[XmlAttribute("Rank")]
		public long CurrentRank { get; set; }

		[XmlArray("Top50")]
		[XmlArrayItem("Entry")]
		public List<HighscoreEntry> Top50 { get; set; }

		public DownloadHighscoreResponse()
		{
		}
	}

	public class HighscoreEntry
	{
		[XmlAttribute("Rank")]
		public long Rank { get; set; }

		[XmlAttribute("UserName")]
		public string UserName { get; set; }

		[XmlAttribute("Score")]
		public long Score { get; set; }

		[XmlAttribute("Level")]
		public long Level { get; set; }

		/// <summary>
		/// XmlSerializer parses this attribute as an xs:dateTime string.
		/// </summary>
		[XmlAttribute("Since")]
		public System.DateTime SinceUtc { get; set; }
	}

}
