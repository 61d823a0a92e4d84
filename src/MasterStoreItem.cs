/*
 * Holders for store GUI entries. Each wrapper keeps its item's loc at construction as
 * originalPosition, and MasterStoreItem groups one main button with untyped lists of further
 * labels and buttons.
 */
using UnityEngine;
using System.Collections;

internal class StoreItemLabel {
	public MyLabel guiItem;
	public Rect originalPosition;
	
	public StoreItemLabel(MyLabel l) {
		guiItem = l;
		originalPosition = guiItem.loc;
	}
}

internal class StoreItemButton {
	public MyButton guiItem;
	public Rect originalPosition;
	
	public StoreItemButton(MyButton b) {
		guiItem = b;
		originalPosition = guiItem.loc;
	}
}

internal class MasterStoreItem{	
	public MyButton button;
	public ArrayList otherLabels = new ArrayList();
	public ArrayList otherButtons = new ArrayList();
	
}
