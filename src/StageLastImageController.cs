using UnityEngine;

public class StageLastImageController : MonoBehaviour {

    public delegate void OnComplete(bool stageLastFlg = false);
    public event OnComplete onComplete;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// onComplete needs a subscriber, or invoking it throws before Destroy runs. endSceneFlg is set
    /// first so handlers already see it.
    /// </summary>
    public void OnClickClose()
    {
        UserData.instance.data.endSceneFlg = true;
        onComplete(true);
        Destroy(this.gameObject);
    }
}
