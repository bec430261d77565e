/*
 * Wraps a scene object standing for a machine of a given level, switching it between a mesh view
 * and a flat sprite view. The constructor expects child 0 to hold the dust mesh and child 1 the
 * sprite object. A tweened SetPosition looks up the grid cell stored in lastCellID when it
 * finishes, so that ID must be set first.
 */
using UnityEngine;

using DG.Tweening;

public class CustomMachine {

	public string lastCellID;
	public int machine_level;

	public GameObject gameObject;
	public Transform transform;
	private GameObject disabledSprite;
	private MeshRenderer thisMeshRenderer;
	private MeshRenderer dustMeshRenderer;


	public CustomTruck customTruck;



    public CustomMachine(GameObject gameObject, int machine_level, Sprite machineSprite, bool withAnimation) {
		this.gameObject = gameObject;
		this.machine_level = machine_level;

		transform = gameObject.GetComponent<Transform> ();
		disabledSprite = transform.GetChild(1).gameObject;

		thisMeshRenderer = gameObject.GetComponent<MeshRenderer> ();
		dustMeshRenderer = transform.GetChild(0).GetComponent<MeshRenderer> ();

		// Objects without a MeshRenderer show the machine sprite directly.
		if (thisMeshRenderer == null) {
			gameObject.GetComponent<SpriteRenderer> ().sprite = machineSprite;
		}

		disabledSprite.GetComponent<SpriteRenderer> ().sprite = machineSprite;

		if(withAnimation)
			ScaleAnimate ();
	}

	public void SetPosition(Vector2 newPos, bool use_tween){
		if (use_tween) {
			transform.DOKill ();
			// Duration is distance/20, so 10 units take 0.5 s; DOKill first stops any earlier
			// move.
			transform.DOMove(newPos, Vector2.Distance(transform.position, newPos) / 20).OnComplete(() => {
				EnableSpriteMode(false);
				GridController.grid[lastCellID].DisableSprite();
			});
		}
		else
			transform.position = newPos;
	}

	public void EnableSpriteMode(bool enable){
		// Objects without a mesh stay in sprite form, so this does nothing for them.
		if (thisMeshRenderer != null) {
			disabledSprite.SetActive (enable);
			thisMeshRenderer.enabled = !enable;
			dustMeshRenderer.enabled = !enable;
		}
	}
		

	private void ScaleAnimate(){
		var current = transform.localScale;

		// Starts at 20% size and overshoots back to full size over 0.25 s.
		transform.localScale = current * 0.2f;
		transform.DOScale (current, 0.25f).SetEase (Ease.OutBack);
	}

	public int GetIntID(){
		// Level 0 gives ID 1.
		return machine_level + 1;
	}
}
