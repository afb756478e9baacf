/*
 * Highscore list request serialized under root "DHR"; the constructor creates User so callers can
 * fill it directly.
 */
namespace Assets.Scripts.Shared
{
	using System.Xml.Serialization;

	[XmlRoot("DHR")]
	public class DownloadHighscoreRequest : BaseRequest
	{
		public UserInformation User;

		public DownloadHighscoreRequest()
		{
			User = new UserInformation();
		}
	}
}
