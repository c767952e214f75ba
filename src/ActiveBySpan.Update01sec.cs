using UnityEngine;
using System.Collections;

public partial class ActiveBySpan {
	/// <summary>
	/// Every 0.1 s: target is active while Time.time lies in a span (x start, y end) of list.
	/// </summary>
	private IEnumerator Update01sec(){
		last = target.activeSelf;
		while(true){
			bool active = false;
			foreach(Vector2 span in list){
				if(Time.time >= span.x && Time.time <= span.y) active = true;
			}
			if(active != last){
				last = active;
				target.SetActive(active);
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
