/*
 * Reads a passed link stored in PlayerPrefs and either opens the sticker editor or redeems a gift
 * code. Update checks up to three times after each launch or resume, early on and then every 60th
 * frame. A gift code is Base64 text that is decrypted and parsed as a JSON object. Items are
 * granted only when its userid matches this player and its unique gift key is not yet in
 * PlayerPrefs.
 */
using SRF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class DevGiftManager : MonoBehaviour
{
	private int timesCheckedSinceAppWasOpened = 0;

	public FontRenderer userIDText;

	public string ID
	{
		get
		{
			return Inventory.Instance.UserID;
		}
	}

	/// <summary>
	/// Reads two hex characters per byte. An odd-length string makes the last Substring call throw.
	/// </summary>
	public static byte[] StringToByteArray(String hex)
	{
		int numberChars = hex.Length;
		byte[] bytes = new byte[numberChars / 2];
		for (int i = 0; i < numberChars; i += 2)
			bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
		return bytes;
	}

	private string GetPassedData()
	{
		using (ProfilerBlock.Start("DevGiftManager.GetPassedData"))
		{
			// The key is deleted whatever it holds, so each link is handled once. A link without
			// the expected scheme prefix returns null, and no key returns an empty string.
			if (PlayerPrefs.HasKey("url"))
			{
				string url = PlayerPrefs.GetString("url");
				const string STICKER_COMMAND = "steppypants://";

				if (url.StartsWith(STICKER_COMMAND))
				{
					url = url.Substring(STICKER_COMMAND.Length);
				}
				else
				{
					url = null;
				}

				PlayerPrefs.DeleteKey("url"); //always delete, if we're passing a key that isn't ours (website url) then we need to not pass it naymore.

				return url;
			}
		}

		return string.Empty;
	}

	private void HandleData(string passedData)
	{
		try
		{
			Byte[] bytesForData = Convert.FromBase64String(passedData);
			// The plaintext is never longer than the ciphertext, so this buffer is large enough.
			Byte[] decryptedBytes = new byte[bytesForData.Length];
			string decryptedString = string.Empty;
			byte[] key = StringToByteArray("00000000000000000000000000000000");
			byte[] iv = StringToByteArray("00000000000000000000000000000000");

			using (RijndaelManaged aes = new RijndaelManaged())
			{
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;

				using (var decryptor = aes.CreateDecryptor(key, iv))
				{
					using (MemoryStream memoryStream = new MemoryStream(bytesForData))
					{
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
						{
							// With throwOnEndOfStream false this returns the real decrypted
							// length, which excludes the stripped padding.
							int decryptedByteCount = cryptoStream.ReadAtLeast(decryptedBytes, decryptedBytes.Length, false);
							decryptedString = System.Text.Encoding.UTF8.GetString(decryptedBytes, 0, decryptedByteCount);
						}
					}
				}
			}

			Dictionary<string, object> giftData = (Json.Deserialize(decryptedString) as Dictionary<string, object>);

			if (giftData == null)
			{
				return;
			}

			string exceptionText = string.Empty;

			Dictionary<string, int> idToGifts = new Dictionary<string, int>();
			bool idMatch = false;
			// Starts true so a payload with no uniqueGift entry grants nothing.
			bool claimed = true;
			string uniqueGiftToClaim = null;

			foreach (KeyValuePair<string, object> kvp in giftData)
			{
				string entryKey = kvp.Key;
				object value = kvp.Value;

				if (entryKey == "userid")
				{
					if (value.ToString() != ID)
					{
						exceptionText += "ID/No match ";
					}
					else
					{
						exceptionText += "ID/Match ";
						idMatch = true;
					}
				}
				else if (entryKey == "uniqueGift")
				{
					string uniqueGift = value.ToString();
					if (PlayerPrefs.HasKey(uniqueGift))
					{
						exceptionText += "Claimed/Yes ";
					}
					else
					{
						exceptionText += "Claimed/No ";
						uniqueGiftToClaim = uniqueGift;
						claimed = false;
					}
				}
				else
				{
					// Every other key is treated as an item id with an integer quantity. A
					// non-integer value or a repeated key throws, and the catch below then ends
					// the call.
					int quantity = Int32.Parse(value.ToString());

					exceptionText += "Giving " + quantity + "x " + entryKey + ";";

					idToGifts.Add(entryKey, quantity);
				}
			}

			if (idMatch && !claimed)
			{
				// The gift key is recorded before items are added, so the same code is refused
				// next time.
				PlayerPrefs.SetInt(uniqueGiftToClaim, 1);

				foreach (KeyValuePair<string, int> kvp in idToGifts)
				{
					string shopId = kvp.Key;
					int quantityToGift = kvp.Value;

					Inventory.Instance.GetItem(shopId, 0).Value += quantityToGift;
				}
			}
		}
		catch (Exception)
		{
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// Lets a resumed app check for passed links again.
		timesCheckedSinceAppWasOpened = 0;
	}

	public void Update()
	{
		int framesSinceAppWasPaused = (Time.frameCount - Game.Instance.LastPausedApplicationOnFrame);

		// Runs on each of the first 10 frames after a pause, then when Utils.Repeat of the frame
		// count by 60 returns 0.
		if (framesSinceAppWasPaused < 10 || Utils.Repeat(framesSinceAppWasPaused, 60) == 0)
		{
			if (userIDText != null && userIDText.gameObject.activeInHierarchy)
			{
				userIDText.SetActualText(ID);
			}

			if (timesCheckedSinceAppWasOpened < 3)
			{
				timesCheckedSinceAppWasOpened++;
				string passedData = GetPassedData();

				// The sticker command only switches to the sticker editor when launcher select is
				// not active and deep linking is allowed. It is then cleared so it never reaches
				// HandleData.
				if (passedData == "makesticker")
				{
					if (!Game.Instance.IsInLauncherSelect && Game.Instance.CanDeepLink)
					{
						Game.Instance.IsInStartupCamera = false;
						Game.Instance.menuState = MenuState.StickerEditor;
					}

					passedData = null; //should never handle the "sticker" command like the gift code command, only via deep link allways
				}

				if (Utils.IsNotNullOrEmpty(passedData))
				{
					using (ProfilerBlock.Start("DevGiftManager.HandleData"))
					{
						HandleData(passedData);
					}
				}
			}
		}
	}
}
