/*
 * Tracks how many cards of each kind remain in the inventory and lets the player place them on the
 * timeline, either by a quick click or by dragging a copy. A card's kind is its child object's
 * name, which the count methods map to one of the five counters. Every placement first consumes a
 * card with reduceCount. If the timeline refuses the card, increaseCount gives it back, so the
 * counters match the cards still in hand. Update also refreshes each card's count label and
 * colour, and shows the cover while the player's turn runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class InvDragHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
	private Canvas myCanvas;
	private Image draggedCard;
	private float clickTime;

	public GameObject cover;
	public TimelineDragDropHandler timeline;
	public int runcards;
	public int dashcards;
	public int mjumpcards;
	public int portalcards;
	public int portupcards;
	/// <summary>
	/// Consumes one card of the named kind and reports whether one was left. Names outside the five
	/// kinds have no counter, so they succeed without changing anything.
	/// </summary>
	private bool reduceCount(string s){
	if (s=="run"){
		if (runcards>0){
			runcards-=1;
			return true;
		} else {
			return false;
		}
		}
	if (s=="dash"){
		if (dashcards>0){
			dashcards-=1;
			return true;
		} else {
			return false;
		}
		}
	if (s=="mjump"){
		if (mjumpcards>0){
			mjumpcards-=1;
			return true;
		} else {
			return false;
		}
		}
	if (s=="portal"){
		if (portalcards>0){
			portalcards-=1;
			return true;
		} else {
			return false;
		}
		}
	if (s=="portup"){
		if (portupcards>0){
			portupcards-=1;
			return true;
		} else {
			return false;
		}
		}
	return true;
}
	
	public void increaseCount(string s){
	if (s=="run"){
		runcards+=1;
		}
	if (s=="dash"){
		dashcards+=1;
		}
	if (s=="mjump"){
		mjumpcards+=1;
		}
	if (s=="portal"){
		portalcards+=1;
		}
	if (s=="portup"){
		portupcards+=1;
		}
	}
	/// <summary>
	/// Returns -1 for names without a counter; Update then shows no number for that card.
	/// </summary>
	public int getCount(string s){
	if (s=="run"){
		return runcards;
		}
	if (s=="dash"){
		return dashcards;
		}
	if (s=="mjump"){
		return mjumpcards;
		}
	if (s=="portal"){
		return portalcards;
		}
	if (s=="portup"){
		return portupcards;
		}
	return -1;
	}
	
	void OnEnable() {
		myCanvas = GetComponentInParent<Canvas>();
	}
		
	void Update() {
		cover.SetActive(!player.thePlayer.DoneWithTurn());
		for (int i=0;i<transform.childCount;i++){
			GameObject c = transform.GetChild(i).gameObject;
			var txt = c.GetComponentInChildren<TMPro.TextMeshProUGUI>(); 
			// Example: with dashcards at 0 the "dash" card shows "0" on red; at 2 it shows "2" on
			// green.
			if (getCount(c.name)!=-1){
			txt.text = getCount(c.name).ToString();
			if (getCount(c.name)==0) { 
				txt.transform.parent.gameObject.GetComponent<Image>().color=new Color(0.6f,0.1f,0,1);	
			} else {	
				txt.transform.parent.gameObject.GetComponent<Image>().color=new Color(0.1f,0.6f,0,1);
			}
			} else {
				txt.transform.parent.gameObject.GetComponent<Image>().color=new Color(0.1f,0.6f,0,1); 
			}
		}

		if (Input.GetMouseButtonDown(0)) {
			clickTime = Time.time;
		}

		// A press and release within 0.2 seconds counts as a click; longer presses are left to the
		// drag handlers.
		if (Input.GetMouseButtonUp(0) && Time.time-clickTime < 0.2f) {
			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject c = transform.GetChild(i).gameObject;
				UnityEngine.RectTransform r = (RectTransform)c.transform;
				if (!RectTransformUtility.RectangleContainsScreenPoint(r, Input.mousePosition))
				{
					continue;
				}
				// Only the first card under the pointer is handled, and if none of its kind remain
				// the click does nothing.
				if (!reduceCount(c.name)) {
					break;
				}
				// When quickPush refuses the card, the count it consumed is returned.
				if (!timeline.quickPush(c.GetComponent<Image>())) {
					increaseCount(c.name);
				}
				break;
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!player.thePlayer.DoneWithTurn()) {
			return;
		}
		if (!RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, eventData.position))
		{
			return;
		}

		for (int i=0;i<transform.childCount;i++)
		{
			GameObject c = transform.GetChild(i).gameObject;
			if (!RectTransformUtility.RectangleContainsScreenPoint(c.transform as RectTransform, eventData.position))
			{
				continue;
			}
			bool success = reduceCount(c.name);
			if (success) {
				//make a copy of the card image
				draggedCard = Instantiate(c.GetComponent<Image>());
				//parent the clone to the canvas so it doesn't restrict the movement
				draggedCard.transform.SetParent(myCanvas.transform);
				//ensure it's rendered on top of other stuff
				draggedCard.transform.SetAsLastSibling();
				// Instantiate adds a "(Clone)" suffix, so the card's name is restored to let
				// OnEndDrag refund the right counter.
				draggedCard.name = c.name;
			}
			break;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		// draggedCard stays null when the drag did not begin on an available card.
		if (draggedCard == null) {
			return;
		}

		draggedCard.transform.position = eventData.position;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (draggedCard != null)
		{
			// A rejected drop refunds the card; the clone is destroyed either way.
			if (!timeline.drop(eventData, draggedCard)) {
				increaseCount(draggedCard.name);
			}
			Destroy(draggedCard.gameObject);
		}
	}
}
