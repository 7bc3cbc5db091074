/*
 * Static helpers that draw score digits as sprites, load an image file into a texture, and
 * generate a random 12-character id stored in CmnMng.UUID.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Functions : MonoBehaviour
{
    /// <summary>
    /// Fills the renderers from the ones digit upward. With score 305 and digit 5, indices 3 and 4
    /// are zero at or above the number's top position, so they get no sprite and 305 shows without
    /// leading zeros.
    /// </summary>
    public static void DispNumber(int score, int digit, SpriteRenderer[] renderers, SpriteRenderer[] comma, Sprite[] sprites) {
        int j = 1;
        for(int i = 0; i < digit; i++) {
            int num = (score / j) % 10;
            renderers[i].sprite = sprites[num];
            if(i > 0) {
                if(i >= score.ToString().Length - 1 && num == 0) {
                    renderers[i].sprite = null;
                }
            }
            j = j * 10;
        }
    }

    /// <summary>
    /// Same walk, but zeros above the number keep the zero sprite, so 305 with 5 digits shows as
    /// 00305.
    /// </summary>
    public static void DispNumberZero(int score, int digit, SpriteRenderer[] renderers, SpriteRenderer[] comma, Sprite[] sprites) {
        int j = 1;
        for(int i = 0; i < digit; i++) {
            int num = (score / j) % 10;
            renderers[i].sprite = sprites[num];
            if(i > 0) {
                if(i >= score.ToString().Length - 1 && num == 0) {
                    renderers[i].sprite = sprites[0];
                }
            }
            j = j * 10;
        }
    }

    // カメラロールオリジナル画像読み込み
    public static Texture2D ReadTexture(string path, int width, int height) {
        byte[] readBinary = File.ReadAllBytes(path);
        Texture2D t2d = new Texture2D(width, height);
        // LoadImage resizes the texture to the decoded image, replacing the width and height given
        // to the constructor.
        t2d.LoadImage(readBinary);
        t2d.filterMode = FilterMode.Bilinear;
        return t2d;
    }

    // UUID作成
    public static void makeUUID() {
        string diglit = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        string uuid = "";
		// Each of the 12 characters is drawn independently from the 62-character alphabet.
		for (int i = 0; i < 12; i++)   // 文字数指定
		{
			uuid += diglit.Substring(UnityEngine.Random.Range(0, diglit.Length), 1);
        }
        CmnMng.UUID = uuid;
    }
}
