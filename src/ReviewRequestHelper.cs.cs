/*
 * Shows a review request dialog unless the user has chosen never to see it again.
 */
using UnityEngine;
public class ReviewRequestHelper {
#region レビュー依頼

	private static string REVIEW_URL;

	public static void ReviewRequest() {

		REVIEW_URL = "http://www.yahoo.co.jp";
		
		var userData=UserData.instance;

		//レビュー依頼 = OFF、一度もレビュー未完了の場合は依頼画面を表示する。
		if(!userData.data.appReviewNeverShow) {
			DialogManager.Instance.SetLabel(TextData.MasterByID(12).text, TextData.MasterByID(14).text, TextData.MasterByID(13).text);
			// Accepting sets appReview and opens the review link but leaves appReviewNeverShow
			// false, so later calls show the dialog again. Declining sets appReviewNeverShow,
			// which stops future requests.
			DialogManager.Instance.ShowSubmitDialog(
                TextData.MasterByID(11).text, 
                (bool result) => {
                    if (result)
                    {
                        userData.data.appReview = true;
                        Application.OpenURL(REVIEW_URL);
                    }
                    else
                    {
                        userData.data.appReviewNeverShow = true;
                    }
                }
			);
		}
	}
#endregion
}
