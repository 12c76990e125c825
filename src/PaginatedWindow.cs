/*
 * Base class for sub-windows that list rows across pages. The back and next buttons change the
 * page index and call Reload, which clamps the page, updates the "page/total" label and clears the
 * current rows. Subclasses override Reload to build rows with AddItem; when reuseItems is set,
 * they can recycle hidden rows through ReuseItem. The template row item is hidden and serves only
 * as a position and parent reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaginatedWindow : SubWindow {
	public GameObject item;
	public TextMesh pageText;
	List<GameObject> items = new List<GameObject>();
	List<GameObject> unusedItems = new List<GameObject>();
	protected int page = 0;
	public InputElement backButton;
	public InputElement nextButton;
	/// <summary>
	/// This is the last zero-based page index, not a page count; the label shows maxPages + 1 as
	/// the total.
	/// </summary>
	protected int maxPages = 1;
	protected bool reuseItems = false;
	protected bool paginationActive = true;

	protected virtual void OnEnable(){
		if(backButton != null){
			backButton.inputAction += HandlePaginationButtonAction;
		}
		if(nextButton != null){
			nextButton.inputAction += HandlePaginationButtonAction;
		}
	}

	protected virtual void OnDisable(){
		if(backButton != null){
			backButton.inputAction -= HandlePaginationButtonAction;
		}
		if(nextButton != null){
			nextButton.inputAction -= HandlePaginationButtonAction;
		}
	}

	void HandlePaginationButtonAction(InputElement element, InputElement.InputAction action, IInput input){
		// Subclasses can set paginationActive to false so both buttons do nothing.
		if(!paginationActive){
			return;
		}
		if(action != InputElement.InputAction.Up){
			return;
		}
		if(element == backButton){
			if(page > 0){
				page --;
				Reload();
			}
		}
		else if(element == nextButton){
			// Next can advance up to and including maxPages.
			if(page < maxPages){
				page ++;
				Reload();
			}
		}
	}

	/// <summary>
	/// This only stores the page number; nothing redraws until Show or Reload runs.
	/// </summary>
	public void ShowPage(int page){
		this.page = page;
	}


	public override void Show ()
	{
		base.Show ();
		// The template is hidden so that only added copies appear.
		item.SetActive(false);
		Reload();
	}

	protected void Clear(){
		// In reuse mode, rows are hidden and pooled; otherwise they are destroyed. Either way the
		// list empties, so AddItem positions restart at index 0.
		if(reuseItems){
			items.ForEach((obj) =>{
				obj.SetActive(false);
				unusedItems.Add(obj);
			});
		}
		else{
			items.ForEach((obj) =>{
				Destroy(obj);
			});
		}
		items.Clear();
	}

	protected virtual void Reload(){
		//adjust page to max page, deal with attempts to show page number greater then page size
		if(page > maxPages){
			page = maxPages;
		}
		// Shown as one-based numbers; page 0 with maxPages 2 reads "1/3".
		pageText.text = (page + 1) + "/" + (maxPages + 1);
		Clear();
		ShieldEffect.ShowEffect();
	}

	protected GameObject ReuseItem(){
		if(unusedItems.Count == 0){
			return null;
		}
		var reused = unusedItems[0];
		// Takes the oldest pooled row first; null means the pool is empty and the caller must
		// create a new row.
		unusedItems.RemoveAt(0);
		return reused;
	}

	protected void AddItem(GameObject go, float spacing){
		// New rows share the template's parent, so they sit in the same container.
		go.transform.parent = item.transform.parent;
		// Rows stack from the template position; each one is offset by spacing times its index on
		// the y axis.
		go.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y + (items.Count * spacing), item.transform.localPosition.z);
		items.Add(go);
	}
}
