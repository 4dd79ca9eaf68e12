/*
 * Lets a card image be dragged over a canvas and reports drag start and end through
 * NotificationCenter. Starting a drag takes the card out of its layout, reparents it to the canvas
 * and stops it blocking raycasts, so drop slots beneath receive the drop; while dragging it
 * follows the pointer. OnEndDrag only posts a notification; ForceEndDrag puts the card back on the
 * shelf and hides it when foundCorrect is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DraggingCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    
    
    public Image innerCardImage;
    public bool isTheMovingCard = false;
    public Canvas myCanvas;
    public Transform shelf;
    public bool foundCorrect = false;
    public Vector3 initPos;

    private RectTransform rt;

    public bool isDragDisabled;

    private LayoutElement le;
    private CanvasGroup cg;




    void Awake () {

        le = this.GetComponent<LayoutElement> ();
        rt = GetComponent<RectTransform> ();
        cg = innerCardImage.GetComponent<CanvasGroup> ();
        
        // World position before any drag has moved the card.
        initPos = transform.position;
    }

    public void ForceEndDrag(){
        isTheMovingCard = false;
        this.le.enabled = true;
        // Re-enabling the LayoutElement and returning to the shelf lets the shelf's layout place
        // the card again.
        this.transform.SetParent (shelf);
        cg.blocksRaycasts = true;

        if (foundCorrect) {

            this.gameObject.SetActive (false);
        }
        
        
    }

    #region IEndDragHandler implementation

    public void OnEndDrag (PointerEventData eventData)
	{
        if (isDragDisabled || !isTheMovingCard) {
            return;
        }

        NotificationCenter.DefaultCenter.PostNotification (this, "OnCardStopDrag");
		

    }

    #endregion

    #region IDragHandler implementation

    public void OnDrag (PointerEventData eventData)
	{
        if (isDragDisabled) {
            return;
        }

        if (isTheMovingCard) {
		Vector2 pos;
		// Uses the mouse position, not eventData, mapped into canvas space through the canvas
		// camera and back to world space, so the card stays under the pointer.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out pos);
		transform.position = myCanvas.transform.TransformPoint(pos);
		}
	}

    #endregion

    #region IBeginDragHandler implementation

    public void OnBeginDrag (PointerEventData eventData)
    {
        // The game interaction flag is checked only here; OnDrag and OnEndDrag act only on a drag
        // that began here.
        if ( !WindowManager.Instance.gameInteractionEnabled ) 
            return;

        if (isDragDisabled) {
            return;
        }

        isTheMovingCard = true;
        foundCorrect = false;

        NotificationCenter.DefaultCenter.PostNotification (this, "OnCardStartDrag");
        this.le.enabled = false;
        // Centred anchors replace the anchors used inside the shelf while the card is loose on the
        // canvas.
        rt.anchorMin = new Vector2(0.5f,0.5f);
        rt.anchorMax = new Vector2(0.5f,0.5f);

        this.transform.SetParent (myCanvas.transform);
        // With the image not blocking raycasts, the pointer reaches a slot beneath it and that
        // slot's OnDrop fires.
        cg.blocksRaycasts = false;
    }

    #endregion

    public void SetCard(Sprite aSprite){
        innerCardImage.sprite = aSprite;
    }

    public void LoadCard(string cardName){
        // The sprite arrives later through the SetCard callback.
        AssetLoadingManager.LoadSpriteAsset(cardName , SetCard);
    }
}
