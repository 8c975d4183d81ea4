/*
 * Slides a chapter title banner down into view and back up with iTween, showing only the child
 * named for the selected chapter.
 */
using UnityEngine;

public class ChapterTitle : MonoBehaviour
{
    private float orgPosY; //最終位置保存
    private float hidePosY; //隠すときはここへ移動
    private int lastChapter; //直近のChapter番号。Hideで隠すとき用

    public bool isShow { get; private set; }

    void Start()
    {
        //スクリーンサイズに反比例して少し置き位置調整
        Vector2 _vec = Camera.main.ViewportToWorldPoint(new Vector2(1, 1));
        float _size = _vec.x / _vec.y;
        var rect = gameObject.GetComponent<RectTransform>();
        // A ratio of 1.7 keeps the anchored y at -63; a ratio of 1.5 gives -63 - 0.2*215 = -106.
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -63 - (1.7f - _size) * 215f);

        //位置関係記憶
        var pos = transform.position;
        orgPosY = pos.y;
        // Positions are read after the anchor change, so the rest spot and the hidden spot 100
        // units higher both fit this screen.
        hidePosY = orgPosY + 100;
        //見えない位置にいどうしておく
        SetY(hidePosY);

        lastChapter = 1;
        isShow = false;
    }

    void SetY(float y)
    {
        var pos = transform.position;
        pos.y = y;
        gameObject.transform.position = pos;
    }

    public void Hide()
    {
        isShow = false;
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, iTween.Hash(
            "y", hidePosY,
            "time", 0.5f,
            "easeType", iTween.EaseType.easeOutCubic
            ));
    }

    public void Show(int chapter)
    {
        isShow = true;
        iTween.Stop(gameObject);
        // Stopping the tween and snapping to hidePosY makes every Show slide in from the top, even
        // mid-animation. Children Chapter1 and Chapter<chapter> must exist.
        SetY(hidePosY);

        //最後に表示していたChapterを消し、選択されたChapterを表示する
        transform.FindChild("Chapter" + lastChapter).gameObject.SetActive(false);
        lastChapter = chapter;
        transform.FindChild("Chapter" + chapter).gameObject.SetActive(true);

        //もとの位置に戻ってくる
        iTween.MoveTo(gameObject, iTween.Hash(
            "y", orgPosY,
            "time", 0.5f,
            "easeType", iTween.EaseType.easeOutCubic
            ));
    }
}
