/*
 * Posts OnCardDrop, with this slot as sender, whenever a dragged item is dropped on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class CardDropSlot : MonoBehaviour, IDropHandler
{

	public int SlotId;
    #region IDropHandler implementation
    public void OnDrop (PointerEventData eventData)
    {
		NotificationCenter.DefaultCenter.PostNotification (this,"OnCardDrop");
    }



    #endregion
}
