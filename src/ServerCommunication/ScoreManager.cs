/*
 * Talks to the score server. Each request gets a fresh message id plus culture, platform, device
 * id and user name. It is then XML-serialized, encrypted with IngameCryptoManager, Base64-encoded,
 * URL-escaped and posted as a form body to the base URL plus an endpoint name. Both public methods
 * are coroutines that poll the WWW every 0.5 seconds. UploadScore ignores the reply, while
 * GetHighscores decodes the reply and hands the result, or null on any failure, to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Assets.Scripts.Shared;
using Assets.Scripts.Utilities;
using UnityEngine;

namespace Assets.Scripts.ServerCommunication
{
	public class ScoreManager : MonoBehaviour
	{
		private static ScoreManager _instance;
		/// <summary>
		/// Read on every access; endpoint names are appended directly, so the base must end with a
		/// slash.
		/// </summary>
		private static string url => Environment.GetEnvironmentVariable("SCORE_SERVER_URL") ?? "https://statistics.example/RainbowStack/";

		/// <summary>
		/// A saved id wins; otherwise Build.SERIAL is read. Only a generated "fallback_" GUID is
		/// saved, so a serial-based id is fetched again on each call.
		/// </summary>
		private static string DeviceID
		{
			get
			{
				var id = PlayerPrefs.GetString("DeviceID", string.Empty);
				if (!string.IsNullOrEmpty(id))
				{
					return id;
				}

				var clazz = new AndroidJavaObject("android.os.Build");
				id = clazz.GetStatic<string>("SERIAL");
				clazz.Dispose();
				if (string.IsNullOrEmpty(id))
				{
					id = "fallback_" + Guid.NewGuid();
					PlayerPrefs.SetString("DeviceID", id);
					PlayerPrefs.Save();
				}

				return id;
			}
		}

		public static ScoreManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new GameObject("ScoreManager").AddComponent<ScoreManager>();
				}
				return _instance;
			}
		}

		private static T PrepareRequest<T>() where T : BaseRequest
		{
			// Needs a public parameterless constructor, which here also creates the nested User
			// and Score objects.
			var request = (T)Activator.CreateInstance(typeof(T));
			request.MessageID = Guid.NewGuid().ToString();

			return request;
		}

		private static void SetUserInformation(UserInformation userInformation, string userName)
		{
			userInformation.Culture = CultureInfo.CurrentCulture.Name;
			userInformation.Platform = Application.platform.ToString();
			userInformation.UserID = DeviceID;
			userInformation.UserName = userName;
		}

		public IEnumerator UploadScore(long score, long level, string userName)
		{
			var headers = new Dictionary<string, string>();
			string encryptedData;

			try
			{
				var request = PrepareRequest<UploadHighscoreRequest>();
				SetUserInformation(request.User, userName);
				request.Score.Score = score;
				request.Score.Level = level;

				var data = IngameCryptoManager.Encrypt(XmlSerializationHelper.Serialize(request));
				// The leading "=" makes the body a single form field with an empty name and the
				// escaped Base64 as its value.
				encryptedData = "=" + WWW.EscapeURL(Convert.ToBase64String(data));
				headers.Add("Content-Type", "application/x-www-form-urlencoded");
			}
			catch
			{
				// A failure while building the request ends the coroutine without sending
				// anything.
				yield break;
			}

			var www = new WWW(url + "UploadHighscore", Encoding.UTF8.GetBytes(encryptedData), headers);

			while (!www.isDone)
			{
				yield return new WaitForSeconds(0.5f);
			}

			www.Dispose();
		}

		public IEnumerator GetHighscores(string userName, Action<DownloadHighscoreResponse> callback)
		{
			var headers = new Dictionary<string, string>();
			string encryptedData;
			try
			{
				var request = PrepareRequest<DownloadHighscoreRequest>();
				SetUserInformation(request.User, userName);

				var data = IngameCryptoManager.Encrypt(XmlSerializationHelper.Serialize(request));
				encryptedData = "=" + WWW.EscapeURL(Convert.ToBase64String(data));
				headers.Add("Content-Type", "application/x-www-form-urlencoded");
			}
			catch
			{
				// The callback gets null both here and when the reply cannot be decoded.
				callback(null);
				yield break;
			}

			var www = new WWW(url + "DownloadHighscore", Encoding.UTF8.GetBytes(encryptedData), headers);

			while (!www.isDone)
			{
				yield return new WaitForSeconds(0.5f);
			}

			DownloadHighscoreResponse response;
			try
			{
				// Any exception while decoding, decrypting or parsing the reply yields a null
				// response.
				var data = Convert.FromBase64String(www.text);
				response = XmlSerializationHelper.Deserialize<DownloadHighscoreResponse>(IngameCryptoManager.Decrypt(data));
			}
			catch
			{
				response = null;
			}

			www.Dispose();
			callback(response);
		}
	}
}
