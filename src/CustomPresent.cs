/*
 * Wraps a present's GameObject and moves it into a grid cell, either snapping it there at once or
 * dropping it from above and then bouncing. While the drop runs, the target cell in
 * GridController.grid is locked and isAnimating is true. Both are cleared when the bounce ends, or
 * when an instant placement cuts the drop short.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CustomPresent{
    private float spawnY = 6f;

    public int present_level;
    public bool isOpening;

    public GameObject gameObject;
    public Transform transform;
    public IEnumerator autoOpenPresentCR;

    public bool isAnimating;

    public CustomPresent(GameObject gameObject,int present_level){
        this.gameObject = gameObject;
        this.present_level = present_level;
        this.transform = gameObject.GetComponent<Transform>();
    }

    public void SetPosition(Vector2 newPos,string cellID,bool instant){
        if(!instant){
            isAnimating = true;
            GridController.grid[cellID].isLocked = true;
            // Starts at the target x but at spawnY, so the drop is purely vertical.
            transform.position = new Vector2(newPos.x,spawnY);
            FirstMoveAnimation(newPos,cellID);
        }else{
            GridController.grid[cellID].isLocked = false;
            // Killing the tweens stops a pending bounce's OnComplete from unlocking the cell or
            // clearing isAnimating after this snap.
            transform.DOKill();
            transform.position = newPos;
            isAnimating = false;
        }
    }

    private void FirstMoveAnimation(Vector2 newPos,string cellID){
        float dist = spawnY - newPos.y;
        // Falls at 7 units per second. For example, spawnY 6 and a target y of -1 give dist 7 and
        // a 1 second drop.
        float duration = dist/7f;

        //First quick move downward
        transform.DOMoveY(newPos.y,duration).SetEase(Ease.InQuad)
            .OnComplete(()=>{
                //When the first move is complete, a "bounce" will occur
                SecondMoveAnimation(newPos,cellID);
            });
    }

    private void SecondMoveAnimation(Vector2 newPos,string cellID){
        //Bounce added
        float toY = newPos.y + 0.2f;
        float duration = 0.08f;

        // Rises 0.2 and comes back, in two 0.08 second legs, before the cell is unlocked.
        transform.DOMoveY(toY,duration).SetEase(Ease.InOutSine)
            .SetLoops(2,LoopType.Yoyo)
                .OnComplete(()=>{
                    GridController.grid[cellID].isLocked = false;
                    isAnimating = false;
            });
    }

    public int GetIntID(){
        return present_level + 1;
    }
}
