/*
 * Base tool group whose virtual hooks do nothing until a subclass overrides them; Start calls
 * Initialize. On a freemium state change it moves to the matching camera x position and shows or
 * hides itself.
 */
using UnityEngine;

public class ToolGroup : MonoBehaviour, IFreemiumStateListener {

	public int groupIndex;

	public FreemiumState defaultState;
	
    public ToolGroupPosition cameraPosition = new ToolGroupPosition();

	void Start() {
		Initialize();
	}

	virtual public void Initialize(){}
	virtual public GameObject ToolWithCollider(RaycastHit hit){ return null; }
	virtual public bool IsInactiveTool(GameObject go){ return false; }
	
	virtual public void DidSelectGroup(){
		SharedGameState.Instance.activeTool = ActiveTool.NONE;
	}

	virtual public GameObject currentToolHolder(){ return null; }

	public virtual void UpdatePositionForState(FreemiumState state){
		if (state == FreemiumState.Free) {
			// The Vector2 converts with z = 0, so y and z are reset along with x.
			gameObject.transform.localPosition = new Vector2(cameraPosition.freeState, 0);
		} else if (state == FreemiumState.Premium) {
			gameObject.transform.localPosition = new Vector2(cameraPosition.premiumState, 0);
		}
	}

	public virtual void OnFreemiumStateChange(FreemiumState state) {
		UpdatePositionForState(state);

		// Premium shows every group; any other state shows only groups whose defaultState equals
		// it.
		var active = (state == FreemiumState.Premium || defaultState == state);
		this.gameObject.SetActive (active);
	}
}
