/*
 * Forwards drag and pointer events to GridController, following only one pointer at a time so that
 * a second touch cannot start another drag. Any press force-closes an open alert first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class InputHandler : MonoBehaviour,IDragHandler, IPointerDownHandler, IPointerUpHandler{

    public Ui_Manager ui_Manager;
    public GridController gridController;

    /// <summary>
    /// -2 marks that no pointer is being tracked.
    /// </summary>
    private int pointerID = -2;

    public void OnDrag(PointerEventData eventData){
        if(pointerID != eventData.pointerId)
            return;

        gridController.OnDrag(eventData.position);
    }

    public void OnPointerDown(PointerEventData eventData){
        // Runs even for presses that are then ignored because another pointer is already held.
        if(ui_Manager.AlertIsOpen()){
            ui_Manager.ForceCloseAlert();
        }
        if(pointerID != -2)
            return;

        pointerID = eventData.pointerId;
        gridController.OnPointerDown(eventData.position);
    }
    
    public void OnPointerUp(PointerEventData eventData){
        if(pointerID != eventData.pointerId)
            return;

        gridController.OnPointerUp(eventData.position);
        pointerID = -2;
    }
}
