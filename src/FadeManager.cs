/*
 * Fades the whole screen to black and back around a scene change, as one persistent singleton
 * object. LoadLevel starts a coroutine that raises a shared alpha each frame. At full black it
 * asks GameManager to change or reload the scene, then it lowers the alpha again. While the fading
 * flag is set, OnGUI draws a full-screen texture at that alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// フェードマネージャー(ソシャゲのような感じ)
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    //-------------------------------------------------------------
    // フェードに使用するテクスチャ
    Texture2D blackTexture;

    // フェード用アルファ値
    float fadeAlpha;

    // フェード中フラグ
    bool isFading;

    // SingletonMonoBehaviour.cs 参照

    public void Awake() {
        // Duplicates created in later scenes remove this component, so only the first instance
        // survives scene loads and keeps drawing.
        if (this != Instance) {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void OnGUI()
    {
        if (!isFading) return;

        if (blackTexture == null) {
            blackTexture = new Texture2D(32, 32, TextureFormat.RGB24, false);
            blackTexture.ReadPixels(new Rect(0, 0, 32, 32), 0, 0, false);
            blackTexture.SetPixel(0, 0, Color.white);
            blackTexture.Apply();
        }

        // The GUI colour tints the texture, and black times any pixel is black, so the overlay
        // draws as black at the current opacity.
        GUI.color = new Color(0, 0, 0, fadeAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
    }

    // シーンを変える。
    // scene		: シーン名
    // interval		: フォードの時間
    // after		: フォード開けの余韻
    public void LoadLevel(String scene, float interval, float after = 0)
    {
        StartCoroutine(TransScene(scene, interval, after));
    }


    // シーン遷移用コルーチン
    // 何もないとこで、IEnumerator型で宣言すると、コルーチンで複数処理を実装できる
    // シーンを読み込んでから、数秒セットして
    // フェードさせて、alpha値を・・・
    // みたいなのができる
    private IEnumerator TransScene(string scene, float interval, float after)
    {
        isFading = true;

        // 徐々に暗くする
        float time = 0f;
        while (time <= interval) {
            // With interval 0.5 and a frame at time 0.25, alpha is 0.5. Lerp clamps its input, so
            // it never goes past full black.
            fadeAlpha = Mathf.Lerp(0f, 1f, time / interval);
            time += Time.deltaTime;
            yield return 0;
        }

		// An empty scene name means reload the current scene instead of switching.
		if ( scene == string.Empty )
		{
			GameManager.Instance.ReloadScene();
		}
		else
		{
	        // シーン切替
	        GameManager.Instance.ChangeScene(scene);
		}

        // 徐々に明るくする
        time = 0f;
		// A zero or negative after makes the fade back in take the same time as the fade out.
		if (after <= 0f)
			after = interval;

        while (time <= after) {
            fadeAlpha = Mathf.Lerp(1f, 0f, time / after);
            time += Time.deltaTime;
            yield return 0;
        }

        // Clearing the flag stops OnGUI from drawing the overlay.
        isFading = false;
    }
}
