/*
 * Runs a scripted story scene made of speech balloons and on-screen characters. StartTalk records
 * the mode and stage, plays the BGM and starts PreProcess. PreProcess sets the background and
 * foreground, may fade in from black, and then calls onClick once to show the first line. Each
 * onClick either ends the story by raising onComplete and destroying the object, or starts
 * popupMessage. popupMessage runs the line's chain of script commands on objects tagged
 * "fullchar", adds a balloon, greys and scrolls the older balloons, and moves currentMsgId
 * forward. tapFlg is shared by these methods so that taps are ignored while a fade or a message is
 * in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StoryPopupController : MonoBehaviour
{
    //=====================================================================
    // 完了通知用定義
    public delegate void OnComplete(bool stageLastFlg = false);
    /// <summary>
    /// Raised directly, with no check for subscribers, so a handler must be attached before the
    /// story can end.
    /// </summary>
    public event OnComplete onComplete;

    /// <summary>
    /// Counts only balloons that carry text; empty lines are skipped before the increment.
    /// </summary>
    private int shownMsgCount = 0;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened controller.
    /// </summary>
    public static StoryPopupController instance;
    /// <summary>
    /// When it is 1, StartTalk shows the end button and popupMessage steps past script rows whose
    /// comebackSkip is not empty.
    /// </summary>
    public int mode = 0;

    public GameObject MessageArea;                      // メッセージ表示を行うプレハプ
    public GameObject CenterAnchor;                     // アドインを中央に入れるアンカー
    public GameObject UpperAnchor;                      // アドインをメッセージウィンドウの奥に入れるアンカー
    public GameObject msgAnchor;                        // メッセージウィンドウを入れるアンカー
    public TextManageData textManageData;

    /// <summary>
    /// Starts at textManageData.start and moves to the next row's id after each line. It becomes
    /// 99999 when there is no next row, which ends the story on the next tap whenever
    /// textManageData.end is below that value.
    /// </summary>
    private int currentMsgId;                           // 表示中のメッセージID
    private int currentScriptId;                        // 表示中のスクリプトID
    /// <summary>
    /// Set only by OnSkipButtonClick; once it is true, onClick does nothing.
    /// </summary>
    private bool endFlg = false;                        // 終了に向かっているか
    /// <summary>
    /// True while PreProcess is fading or popupMessage is running; onClick returns at once while it
    /// is set.
    /// </summary>
    private bool tapFlg = false;

    public GameObject charArea;                         // キャラクターの描画領域
    public GameObject frontFade;                        // 描画領域前面に配置してフェードイン
    public GameObject frontTap;                         
    public Image BGImage;                               // 背景画像
    public Image FGImage;                               // フォアグランド画像

    /// <summary>
    /// Passed to FullCharactor.setChar and ChangeFace, and used for the share text. PreProcess
    /// compares it with 11 and 12.
    /// </summary>
    public int stage = 0;                               // 現在のステージ番号

    public float startDelay = 0.5f;                     // 開始のディレイ
    /// <summary>
    /// Seconds that Destroy waits before removing this object after the story ends or is skipped.
    /// </summary>
    public float destroyDelay = 0.5f;                   // 終了ディレイ

    public GameObject skipButton;                       // スキップボタン
    public GameObject endButton;                        // ストーリー読了時に出てくる「次へ」ボタン

    public GameObject shareButton;

    //=====================================================================

    // Use this for initialization
    void Awake() {
        instance = this;
        gameObject.name = "Story";
    }
    void Start() {
    }

    /// <summary>
    /// ストーリー開始
    /// </summary>
    public void StartTalk(int paramMode, int paramStage)
    {
        // Without data nothing starts: no BGM plays, PreProcess is not run and the first line is
        // never shown.
        if (textManageData == null) {
            return;
        }

        mode = paramMode;
        stage = paramStage;

        // イベントモードの時だけ「次へ」ボタンを表示
        if (mode == 1) {
            // Nothing else deactivates it, so in other modes the button keeps the state it started
            // with.
            endButton.SetActive(true);
        }

        // 会話データの開始行へ
        currentMsgId = textManageData.start;

        // The BGM changes before the fade; script rows can later mute it or replace it with
        // BGMMUTE and BGMPLAY.
        BGMManager.instance.playBGM(textManageData.bgm);

        // ストーリー開始前の命令を実行
        StartCoroutine(PreProcess());
    }

    /// <summary>
    /// ストーリー開始前の命令
    /// </summary>
    /// <returns></returns>
    private IEnumerator PreProcess()
    {
        // Blocks taps during the fade; it must be cleared again before the closing onClick call.
        tapFlg = true;

        // 背景画像を指定して表示
        SetBGImage(textManageData.bgimage);
        // fgAlpha becomes the foreground alpha, which Color reads in the 0 to 1 range.
        FGImage.color = new Color(1f, 1f, 1f, (float)textManageData.fgAlpha);

        Debug.Log("Stage:" + stage + "scene:" + textManageData.scene);

        // 前面白等の表示はデフォルトはなし
        // 戦闘→ステージの復帰とEDシーンの時はフェードインはなし
        if ( textManageData.scene == 2 || ((stage == 11 || stage == 12) && textManageData.scene == 1)) {
            // No fade here, so the overlay is made fully transparent at once and the first line
            // follows without delay.
            frontFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        }
        else
        {
            // The overlay starts opaque black and tweens from 1 to 0 over 3 s. The wait below
            // matches tweenDuration, so the first balloon appears only once the overlay is clear.
            frontFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
            FadeUIImage script = frontFade.GetComponent<FadeUIImage>();
            script.from = 1.0f;
            script.to = 0.0f;
            script.tweenDuration = 3.0f;
            script.Fade();

            yield return new WaitForSeconds(3.0f);

            // Both ad icons are hidden only on this fading branch, after the fade has finished.
            AdsController.instance.IconHide1();
            AdsController.instance.IconHide2();
        }

        // This must be cleared before the call below, otherwise onClick would return straight away
        // and no first line would show.
        tapFlg = false;

        // とりあえず起動時に一回だけ呼び出しておきます
        onClick();

        yield return null;
    }


	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 背景の貼り付け
    /// </summary>
    /// <param name="spriteName"></param>
    public void SetBGImage(string spriteName)
    {
        Debug.Log("stage:" + stage + " " + spriteName);
        // Resources.Load returns null for a missing sprite, which leaves BGImage without an image.
        BGImage.sprite = Resources.Load<Sprite>(spriteName);
    }

    // 画面をタップした場合
    public void onClick()
    {
        // 終了フラグが立っていたらストップ
        if (endFlg) {
            return;
        }

        if (tapFlg) {
            return;
        }

        // Set before either branch. On the ending branch it is never cleared, so taps during the
        // destroy delay are ignored.
        tapFlg = true;

        // Example: with end 120, after the last row currentMsgId is 99999, which is greater than
        // 120, so the story completes.
        if (currentMsgId > textManageData.end)
        {
            onComplete(false);
            Destroy(this.gameObject, destroyDelay);
        }
        else
        {
            // popupMessage clears tapFlg when it finishes, which unlocks the next tap.
            StartCoroutine(popupMessage());
        }
    }   

    // プレハブ指定でメッセージを表示し、次の行へ
    private IEnumerator popupMessage()
    {
        // Prefab loaded under msgAnchor for each spoken line.
        var popMsgPrefabName = "popYuru";

        // The coroutine stops here with tapFlg still true, so onClick keeps ignoring taps
        // afterwards.
        if (EventTextData.MasterByID(currentMsgId) == null)
        {
            yield break;
        }

        int charId = 0;
        // A scriptId of zero or less means the line has no command chain and goes straight to its
        // balloon.
        if (EventTextData.MasterByID(currentMsgId).scriptId > 0)
        {
            var ssData = StoryScriptData.MasterByID(EventTextData.MasterByID(currentMsgId).scriptId);

            // Each pass handles one step and then yields one frame. The loop leaves only on END; a
            // PAUSE step is never advanced past, so the chain stays on it.
            while (true)
            {
                Debug.Log("ssData.id" + ssData.id);
                Debug.Log("ssData.target" + ssData.target);

                // Looked up again for every step, using textManageData.stage rather than the stage
                // field.
                var stageCharData = StageCharData.GetCharId(textManageData.stage, ssData.target);
                charId = stageCharData.charId;

                // 一度クエストから立ち戻っていたらクエスト関連の画像表示はスキップ
                if (mode == 1 && ssData.comebackSkip != string.Empty)
                {
                    ssData = ssData.GetNext();
                }

                // Checked after the comebackSkip step, so an END row that follows a skipped row
                // still stops the chain.
                if (ssData.command == "END")
                {
                    break;
                }

                // SET reuses the first character whose charId matches and loads a new one only if
                // none exists. It then sets x through setChar, y from StageCharData and the rect
                // size.
                if (ssData.command == "SET")
                {
                    GameObject fullChar = null;
                    GameObject[] fullCharacters = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject fullCharacter in fullCharacters)
                    {
                        if (fullCharacter.GetComponent<FullCharactor>().charId == charId)
                        {
                            fullChar = fullCharacter;
                            break;
                        }
                    }

                    if (fullChar == null)
                    {
                        fullChar = UGUITools.LoadAndAddChild(charArea, "FullCharPrefab");
                    }
                    // Example: pos "L" with offset 30 gives -200 + 30 = -170.
                    float pos = getCharPosition(ssData.pos, ssData.offset);
                    fullChar.GetComponent<FullCharactor>().setChar(stage, charId, ssData.target, pos);

                    // キャラクターの縦位置を調整
                    fullChar.transform.localPosition = new Vector3(fullChar.transform.localPosition.x, stageCharData.y);

                    // キャラクターのオブジェクトの大きさを調整
                    RectTransform rect = fullChar.GetComponent<RectTransform>();
                    rect.sizeDelta = new Vector2(stageCharData.width, stageCharData.height);

                    // Called after setChar so that the faces listed for the current line override
                    // the defaults.
                    ChangeFace();
                }

                // Unlike SET, this affects every object with the matching charId.
                if (ssData.command == "MOVE")
                {
                    GameObject[] fullChars = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject fullChar in fullChars)
                    {
                        if (fullChar.GetComponent<FullCharactor>().charId == charId)
                        {
                            ChangeFace();
                            fullChar.GetComponent<FullCharactor>().Move(getCharPosition(ssData.pos, ssData.offset), ssData.time);
                        }
                    } 
                }

                if (ssData.command == "REMOVE")
                {
                    GameObject[] fullChars = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject chara in fullChars)
                    {
                        if (chara.GetComponent<FullCharactor>().charId == charId)
                        {
                            ChangeFace();
                            chara.GetComponent<FullCharactor>().Remove(getCharPosition(ssData.pos, ssData.offset), ssData.time);
                        }
                    } 
                }

                // The character starts fully transparent, and the tween from 0 to 1 over
                // ssData.time reveals it. The chain does not wait for the fade to finish.
                if (ssData.command == "FADEIN")
                {
                    GameObject fullChar = null;

                    GameObject[] fullCharacters = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject fullCharacter in fullCharacters)
                    {
                        if (fullCharacter.GetComponent<FullCharactor>().charId == charId)
                        {
                            fullChar = fullCharacter;
                            break;
                        }
                    }
                    if (fullChar == null)
                    {
                        fullChar = UGUITools.LoadAndAddChild(charArea, "FullCharPrefab");
                    }

                    ChangeFace();

                    float pos = getCharPosition(ssData.pos, ssData.offset);
                    fullChar.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                    fullChar.GetComponent<FullCharactor>().setChar(stage, charId, ssData.target, pos);

                    FadeUIImage script = fullChar.GetComponent<FadeUIImage>();
                    script.from = 0.0f;
                    script.to = 1.0f;
                    script.tweenDuration = ssData.time;
                    script.Fade();
                }

                // The object fades to alpha 0 but is not destroyed here.
                if (ssData.command == "FADEOUT")
                {
                    GameObject[] fullChars = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject fullChar in fullChars)
                    {
                        if (fullChar.GetComponent<FullCharactor>().charId == charId)
                        {
                            ChangeFace();
                            fullChar.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                            FadeUIImage script = fullChar.GetComponent<FadeUIImage>();
                            script.from = 1.0f;
                            script.to = 0.0f;
                            script.tweenDuration = ssData.time;
                            script.Fade();
                        }
                    } 
                }

                if (ssData.command == "SHAKE")
                {
                    GameObject[] fullChars = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject fullChar in fullChars)
                    {
                        if (fullChar.GetComponent<FullCharactor>().charId == charId)
                        {
                            ChangeFace();
                            fullChar.GetComponent<FullCharactor>().Shake(ssData.time);
                        }
                    } 
                }
                

                // Shakes this whole scene by up to 20 units on x and y. The chain waits
                // ssData.time and then puts back the saved local position.
                if (ssData.command == "SCR_SHAKE")
                {
                    var orgPos = gameObject.transform.localPosition;
                    iTween.ShakePosition(gameObject, iTween.Hash("x", 20f, "y", 20f, "time", ssData.time));
                    yield return new WaitForSeconds(ssData.time);
                    gameObject.transform.localPosition = orgPos;
                }

                if (ssData.command == "SCR_FADEIN")
                {
                    // With pos "G", the message area, characters, background and share button are
                    // hidden first; nothing in this class shows them again.
                    if (ssData.pos == "G")
                    {
                        MessageArea.SetActive(false);
                        charArea.SetActive(false);
                        BGImage.gameObject.SetActive(false);
                        shareButton.SetActive(false);
                    }
                    // A param1 of "white" gives a white overlay; any other value gives black. The
                    // overlay fades from 1 to 0 and the chain waits ssData.time.
                    if (ssData.param1 == "white")
                    {
                        frontFade.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        frontFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
                    }

                    FadeUIImage script = frontFade.GetComponent<FadeUIImage>();
                    script.from = 1.0f;
                    script.to = 0.0f;
                    script.tweenDuration = ssData.time;
                    script.Fade();

                    yield return new WaitForSeconds(ssData.time);
                }

                // The reverse of SCR_FADEIN: the overlay goes from alpha 0 to 1, and the chain
                // waits until the screen is covered.
                if (ssData.command == "SCR_FADEOUT")
                {
                    if (ssData.param1 == "white")
                    {
                        frontFade.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                    }
                    else
                    {
                        frontFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                    }

                    FadeUIImage script = frontFade.GetComponent<FadeUIImage>();
                    script.from = 0.0f;
                    script.to = 1.0f;
                    script.tweenDuration = ssData.time;
                    script.Fade();

                    yield return new WaitForSeconds(ssData.time);
                }

                // pos and offset also pass through getCharPosition here; for a pos that is not one
                // of the listed codes, the value is offset alone.
                if (ssData.command == "SCALE")
                {
                    GameObject[] fullChars = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject fullChar in fullChars)
                    {
                        if (fullChar.GetComponent<FullCharactor>().charId == charId)
                        {
                            ChangeFace();
                            fullChar.GetComponent<FullCharactor>().Scale(getCharPosition(ssData.pos, ssData.offset), ssData.time);
                        }
                    } 
                }

                // pos names the prefab under StoryAddIn/ and also becomes the object's name, so a
                // later DELPREFAB with the same pos can find it.
                if (ssData.command == "ADDPREFAB")
                {
                    GameObject obj = UGUITools.LoadAndAddChild(UpperAnchor, "StoryAddIn/" + ssData.pos);

                    obj.transform.localPosition = Vector3.zero;
                    obj.GetComponent<StoryPopAddIn>().param1 = ssData.param1;
                    obj.GetComponent<StoryPopAddIn>().param2 = ssData.param2;
                    obj.GetComponent<StoryPopAddIn>().param3 = ssData.param3;
                    obj.GetComponent<StoryPopAddIn>().Show();
                    obj.name = ssData.pos;
                }

                // Same as ADDPREFAB, but the add-in is parented to CenterAnchor.
                if (ssData.command == "ADDPREFAB_CENTER")
                {
                    GameObject obj = UGUITools.LoadAndAddChild(CenterAnchor, "StoryAddIn/" + ssData.pos);

                    obj.transform.localPosition = Vector3.zero;
                    obj.GetComponent<StoryPopAddIn>().param1 = ssData.param1;
                    obj.GetComponent<StoryPopAddIn>().param2 = ssData.param2;
                    obj.GetComponent<StoryPopAddIn>().param3 = ssData.param3;
                    obj.GetComponent<StoryPopAddIn>().Show();
                    obj.name = ssData.pos;
                }

                if (ssData.command == "DELPREFAB")
                {
                    // GameObject.Find looks up an active object by name; if none is found, the
                    // step does nothing.
                    GameObject targetObj = GameObject.Find(ssData.pos);
                    if (targetObj != null)
                    {
                        Destroy(targetObj);
                    }
                }

                if (ssData.command == "SOUND")
                {
                    // A missing clip is skipped without error. A found clip plays once at the main
                    // camera's position.
                    AudioClip clip = Resources.Load (ssData.pos, typeof(AudioClip)) as AudioClip;
                    if (clip != null) {
                        Debug.Log ("************* SOUND ***************");
                        AudioSource.PlayClipAtPoint (clip, Camera.main.gameObject.transform.position);
                    }
                }

                if (ssData.command == "BGMMUTE")
                {
                    BGMManager.instance.Mute();
                }
                
                if (ssData.command == "BGMPLAY")
                {
                    BGMManager.instance.playBGM(ssData.pos);
                }
                
                if (ssData.command == "BGIMAGE")
                {
                    SetBGImage(ssData.pos);
                }

                // Each MIRROR rotates the character 180 degrees around Y, so two MIRROR steps
                // bring back the original facing.
                if (ssData.command == "MIRROR")
                {
                    GameObject[] fullChars = GameObject.FindGameObjectsWithTag("fullchar");
                    foreach (GameObject fullChar in fullChars)
                    {
                        if (fullChar.GetComponent<FullCharactor>().charId == charId)
                        {
                            ChangeFace();
                            Debug.Log(fullChar.transform.rotation.y);
                            fullChar.transform.Rotate(new Vector3(0, 180, 0));
                        }
                    }
                }

                if (ssData.command == "WAIT")
                {
                    yield return new WaitForSeconds(ssData.time);
                }

                // A PAUSE step is never advanced, so the loop comes back to the same step on every
                // frame.
                if (ssData.command != "PAUSE")
                {
                    ssData = ssData.GetNext();
                }
                
                yield return null;
            }
        }

        // 台詞が空だったら、そのまま次の行へ
        ChangeFace();

        // The balloon is created before the empty-text check, so an empty line creates a balloon
        // and then destroys it.
        GameObject popObj = UGUITools.LoadAndAddChild(msgAnchor, popMsgPrefabName);
        popObj.GetComponent<SPMsgController>().msgTextObj.text = EventTextData.MasterByID(currentMsgId).eventText;

        // For empty text the line is skipped. The coroutine waits 0.3 s, moves to the next id,
        // removes the balloon and calls onClick itself, clearing tapFlg first so that call is not
        // rejected.
        if (EventTextData.MasterByID(currentMsgId).eventText == string.Empty)
        {
            yield return new WaitForSeconds(0.3f);
            tapFlg = false;

            if (EventTextData.MasterByID(currentMsgId).GetNext() != null)
            {
                currentMsgId = EventTextData.MasterByID(currentMsgId).GetNext().id;
            }
            else
            {
                // No next row exists, so 99999 is used to push currentMsgId past end and finish
                // the story on the next onClick.
                currentMsgId = 99999;
            }

            Destroy(popObj);
            onClick();
            yield break;
        }

        SoundEffect.Play("se_text");

        // speechBalloon values 1 to 4 choose R, L2, R2 and N; 0 or any other value keeps L. The
        // suffix is appended to "IF_fukidashi_".
        var balloonSuffix = "L";
        if (EventTextData.MasterByID(currentMsgId).speechBalloon == 1)
        {
            balloonSuffix = "R";
        }
        else if (EventTextData.MasterByID(currentMsgId).speechBalloon == 2)
        {
            balloonSuffix = "L2";
        }
        else if (EventTextData.MasterByID(currentMsgId).speechBalloon == 3)
        {
            balloonSuffix = "R2";
        }
        else if (EventTextData.MasterByID(currentMsgId).speechBalloon == 4)
        {
            balloonSuffix = "N";
        }

        // 吹き出しの色
        var popColor = new Color(255 / 255f, 255 / 255f, 255 / 255f);

        // basic
        if (EventTextData.MasterByID(currentMsgId).balloonColor == 0)
        {
            // Values other than 1 and 2 leave the balloon white.
            popColor = new Color(255 / 255f, 255 / 255f, 255 / 255f);
        }
        // pink
        else if (EventTextData.MasterByID(currentMsgId).balloonColor == 1)
        {
            popColor = new Color(255 / 255f, 170 / 255f, 221 / 255f);
        }
        // purple
        else if (EventTextData.MasterByID(currentMsgId).balloonColor == 2)
        {
            popColor = new Color(187 / 255f, 153 / 255f, 255 / 255f);
        }

        // 吹き出しの画像を指定
        popObj.GetComponent<SPMsgController>().SetImage("IF_fukidashi_" + balloonSuffix, popColor);

        // 吹き出しの高さを取得してから、配置Y座標を適切に
        yield return StartCoroutine(popObj.GetComponent<SPMsgController>().LoadHeight());

        // The balloon must wait for LoadHeight first, or the text height read here would not be
        // ready. Example: a text height of 80 places the balloon at y 140.
        popObj.transform.localPosition = new Vector3(0f, popObj.GetComponent<SPMsgController>().msgTextObj.rectTransform.rect.height + 60, 0);

        shownMsgCount++;

        // 前のメッセージをグレーにして、新しいメッセージの高さ分スクロール
        GameObject[] spMsgObjs = GameObject.FindGameObjectsWithTag("sp_msg");
        // Every found balloon scrolls by the new height plus 60. The != check keeps the new
        // balloon from turning grey if the prefab already carries the tag.
        foreach (GameObject spMsgObj in spMsgObjs)
        {
            if (spMsgObj != popObj)
            {
                spMsgObj.GetComponent<SPMsgController>().SetGray();
            }
            SPMsgController spMsg = spMsgObj.GetComponent<SPMsgController>();
            spMsg.scroll(popObj.GetComponent<SPMsgController>().msgTextObj.rectTransform.rect.height + 60);
        }
        // Tagged last, so the next line will find this balloon, grey it and scroll it.
        popObj.tag = "sp_msg";

        if (EventTextData.MasterByID(currentMsgId).GetNext() != null)
        {
            currentMsgId = EventTextData.MasterByID(currentMsgId).GetNext().id;
        }
        else
        {
            currentMsgId = 99999;
        }

        // Taps unlock 0.3 s after the balloon appears.
        yield return new WaitForSeconds(0.3f);
        tapFlg = false;

        yield return null;
    }
    

    /// <summary>
    /// 表情差分を反映する
    /// </summary>
    private void ChangeFace()
    {
        // faceList keys are target ids. Every "fullchar" object whose targetId matches receives
        // that key's face, together with stage.
        if (EventTextData.MasterByID(currentMsgId).faceList != null)
        {
            var targetIds = EventTextData.MasterByID(currentMsgId).faceList.Keys.ToList();
            foreach (var targetId in targetIds)
            {
                GameObject[] fullChars = GameObject.FindGameObjectsWithTag("fullchar");
                foreach (GameObject fullChar in fullChars)
                {
                    if (fullChar.GetComponent<FullCharactor>().targetId == targetId)
                    {
                        fullChar.GetComponent<FullCharactor>().ChangeFace(stage, EventTextData.MasterByID(currentMsgId).faceList[targetId]);
                    }
                }
            }
        }
    }

    // キャラクターのポップアップ
    private IEnumerator charPopup(GameObject charObj)
    {
        // Raises the object by 10, 18 and 25 units and brings it back down in steps of about 0.02
        // s, then resets it to the saved x and y with z set to 0.
        var orgx = charObj.transform.localPosition.x;
        var orgy = charObj.transform.localPosition.y;

        yield return new WaitForSeconds(0.018f);
        charObj.transform.localPosition = new Vector3(orgx, orgy + 10, 0);
        yield return new WaitForSeconds(0.018f);
        charObj.transform.localPosition = new Vector3(orgx, orgy + 18, 0);
        yield return new WaitForSeconds(0.018f);
        charObj.transform.localPosition = new Vector3(orgx, orgy + 25, 0);
        yield return new WaitForSeconds(0.02f);
        charObj.transform.localPosition = new Vector3(orgx, orgy + 18, 0);
        yield return new WaitForSeconds(0.018f);
        charObj.transform.localPosition = new Vector3(orgx, orgy + 10, 0);
        yield return new WaitForSeconds(0.018f);
        charObj.transform.localPosition = new Vector3(orgx, orgy, 0);
        
        yield return null;
    }

    /// <summary>
    /// Maps L, LL, R, RR and C to x values of -200, -900, 200, 900 and 0, then adds offset. Any
    /// other string gives offset alone; for example "RR" with offset -50 gives 850.
    /// </summary>
    private float getCharPosition(string posStr, float offset)
    {
        float x = 0f;
        if (posStr == "L") {
            x = -200;
        } else if (posStr == "LL") {
            x = -900;
        } else if (posStr == "R") {
            x = 200;
        } else if (posStr == "RR") {
            x = 900;
        } else if (posStr == "C") {
            x = 0;
        } 
        return x + offset;
    }
        
    public void OnSkipButtonClick()
    {
        // Hidden at once so a second tap during the destroy delay cannot raise onComplete again;
        // endFlg makes onClick ignore screen taps for that time too.
        skipButton.SetActive(false);
        endFlg = true;

        onComplete(false);
        Destroy(this.gameObject, destroyDelay);
    }
    public void OnEndButtonClick()
    {
        // Passes true to subscribers, and the overlay turns opaque black at once while the object
        // waits destroyDelay.
        onComplete(true);

        frontFade.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);

        Destroy(this.gameObject, destroyDelay);
    }

    public void OnClickShareButton()
    {
        // The share text comes from StageData for the current stage field.
        Screenshot.instance.scrMode = (int)ScreenShotMode.Story;
        Screenshot.instance.shareText = StageData.MasterByID(stage).shareText;
        Screenshot.instance.SSStart(false);
    }
}
