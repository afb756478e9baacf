/*
 * Score upload message under root "UHR"; the constructor creates User and Score so ScoreManager
 * can set fields directly.
 */
namespace Assets.Scripts.Shared
{
	using System.Xml.Serialization;

	[XmlRoot("UHR")]
	public class UploadHighscoreRequest : BaseRequest
	{
		public UserInformation User { get; set; }

		public ScoreInformation Score;

		public UploadHighscoreRequest()
		{
			User = new UserInformation();
			Score = new ScoreInformation();
		}
    }
}
