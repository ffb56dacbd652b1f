/*
 * Moves a UI cursor image with the mouse, colours it while a component is hovered or the left
 * button is held, and tells InfoWindow which component to show, preferring the focused component
 * over the hovered one.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCircle : MonoBehaviour {

    public static SelectCircle inst;
    public Color focusColor;
    public Color normalColor;
    public TargetJoint2D dragJoint;

    public ShipComp hover;
    public ShipComp focus;

    public bool pressingFocus;

    private void Start() {
        inst = this;
        SetFocus(null);
    }

    public void SetHover(ShipComp c) {
        hover = c;
        RenderHover();
        // Clearing the hover while a focus is set leaves the info window showing the focus.
        if(c != null || focus == null) {
            if (InfoWindow.inst != null) {
                InfoWindow.inst.SetComp(c);
            }
        }
    }

    public void SetFocus(ShipComp c) {
        focus = c;
        if(InfoWindow.inst != null) {
            // With no focus, the window falls back to the hovered component.
            InfoWindow.inst.SetComp(c == null ? hover : c);
        }
    }

    public void RenderHover() {
        if (!pressingFocus && hover == null) {
            GetComponent<Image>().color = normalColor;
        } else {
            GetComponent<Image>().color = focusColor;
        }
    }

    private void Update() {
        transform.position = Input.mousePosition;
        if (Input.GetMouseButtonDown(0)) {
            pressingFocus = true;
            RenderHover();
        }
        if (Input.GetMouseButtonUp(0)) {
            pressingFocus = false;
            RenderHover();
        }
    }
}
