/*
 * Runs the staff roll by itself from Start: the background fades in, the credits scroll, then
 * everything fades out and the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class StaffrollController : MonoBehaviour, StoryPopAddIn
{

    public UnityEngine.GameObject scr;
    public UnityEngine.UI.Image BGImage;
    public string param1 { get; set; }
    public string param2 { get; set; }
    public string param3 { get; set; }

    // Use this for initialization
    void Start()
    {
        Show();
    }

    public void Show()
    {
        StartCoroutine(StaffRollStart());
    }

    private IEnumerator StaffRollStart()
    {
        BGImage.GetComponent<FadeUIImage>().Fade(0, 0.5f, 3f);
        yield return new WaitForSeconds(3);
        iTween.MoveTo(scr, iTween.Hash(
                "y", 4800,
                "time", 45,
                "islocal", true,
                "easetype", iTween.EaseType.linear));
        // 48 seconds covers the 45-second scroll plus 3 seconds on the final position; the whole
        // run lasts about 54 seconds.
        yield return new WaitForSeconds(48f);
        GetComponent<FadeCanvasGroup>().Fade(0.5f, 0, 3f);
        BGImage.GetComponent<FadeUIImage>().Fade(0.5f, 0, 3f);
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
