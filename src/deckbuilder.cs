/*
 * Draft screen where the player spends a level's draft points on ability cards before play. In
 * Update, a left click over a named child of draftInventory buys one card of that kind if enough
 * points remain, and a right click sells one back for its full cost. StartGameMode hands the
 * counts to the in-game inventory and saves the draft in retry.template. On a retry, Start reads
 * that template back so the draft is restored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class deckbuilder : MonoBehaviour
{
    public int runcardcost = 1;
    public int dashcardcost = 3;
    public int mjumpcardcost = 2;
    public int portalcardcost = 2;
    public int portupcardcost = 3;

    /// <summary>
    /// Budget read once in Start from world.theWorld.draftpoints.
    /// </summary>
    private int maxdraftpoints;
    private int draftpoints;

    /// <summary>
    /// Owned counts are public, so scene-set values carry into the draft. Their labels are only
    /// refreshed on a reload or a change.
    /// </summary>
    public int runcardsowned;
    public int dashcardsowned;
    public int mjumpcardsowned;
    public int portalcardsowned;
    public int portupcardsowned;

    public GameObject draftInventory;

    public TextMeshProUGUI draftpointdisplay;

    public TextMeshProUGUI _runcardsowned;
    public TextMeshProUGUI _dashcardsowned;
    public TextMeshProUGUI _mjumpcardsowned;
    public TextMeshProUGUI _portalcardsowned;
    public TextMeshProUGUI _portupcardsowned;

    public TextMeshProUGUI _runcardcost;
    public TextMeshProUGUI _dashcardcost;
    public TextMeshProUGUI _mjumpcardcost;
    public TextMeshProUGUI _portalcardcost;
    public TextMeshProUGUI _portupcardcost;

    /// <summary>
    /// Receives the final card counts when StartGameMode runs.
    /// </summary>
    public InvDragHandler gameinventory;

    public GameObject IngameMenu;

    public AudioClip ingamemusic;
    public AudioSource aud;

    // Start is called before the first frame update
    void Start()
    {
        _runcardcost.text = runcardcost.ToString();
        _dashcardcost.text = dashcardcost.ToString();
        _mjumpcardcost.text = mjumpcardcost.ToString();
        _portalcardcost.text = portalcardcost.ToString();
        _portupcardcost.text = portupcardcost.ToString();

        // Relies on world's Awake having set theWorld before this Start runs.
        maxdraftpoints = world.theWorld.draftpoints;
        draftpoints = maxdraftpoints;
        // Restores the leftover points and owned counts saved by StartGameMode. The flag is then
        // cleared so the restore applies only once.
        if (retry.template.isReload)
        {
            draftpoints = retry.template.points;
            runcardsowned = retry.template.run;
            _runcardsowned.text = runcardsowned.ToString();
            dashcardsowned = retry.template.dash;
            _dashcardsowned.text = dashcardsowned.ToString();
            mjumpcardsowned = retry.template.mjump;
            _mjumpcardsowned.text = mjumpcardsowned.ToString();
            portalcardsowned = retry.template.portal;
            _portalcardsowned.text = portalcardsowned.ToString();
            portupcardsowned = retry.template.portup;
            _portupcardsowned.text = portupcardsowned.ToString();
            retry.template.isReload = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Every child under the cursor is handled, and the child's GameObject name picks the
            // card type.
            for (int i = 0; i < draftInventory.transform.childCount; i++)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(draftInventory.transform.GetChild(i) as RectTransform, Input.mousePosition))
                {
                    string temp = draftInventory.transform.GetChild(i).gameObject.name;
                    switch(temp)
                    {
                        case "run":
                            // Example: with 5 points, buying a dash at cost 3 leaves 2, and a
                            // second dash is refused because 3 > 2.
                            if(runcardcost <= draftpoints)
                            {
                                draftpoints -= runcardcost;
                                runcardsowned += 1;
                                _runcardsowned.text = runcardsowned.ToString();
                            }
                            break;
                        case "dash":
                            if (dashcardcost <= draftpoints)
                            {
                                draftpoints -= dashcardcost;
                                dashcardsowned += 1;
                                _dashcardsowned.text = dashcardsowned.ToString();
                            }
                            break;
                        case "mjump":
                            if (mjumpcardcost <= draftpoints)
                            {
                                draftpoints -= mjumpcardcost;
                                mjumpcardsowned += 1;
                                _mjumpcardsowned.text = mjumpcardsowned.ToString();
                            }
                            break;
                        case "portal":
                            if (portalcardcost <= draftpoints)
                            {
                                draftpoints -= portalcardcost;
                                // One portal purchase grants two cards for a single cost.
                                portalcardsowned += 2;
                                _portalcardsowned.text = portalcardsowned.ToString();
                            }
                            break;
                        case "portup":
                            if (portupcardcost <= draftpoints)
                            {
                                draftpoints -= portupcardcost;
                                portupcardsowned += 1;
                                _portupcardsowned.text = portupcardsowned.ToString();
                            }
                            break;
                    }  
                }
            }
        }

        // Right click undoes a purchase: it refunds the card's cost and removes one card, or two
        // for portal.
        if (Input.GetMouseButtonDown(1))
        {
            for (int i = 0; i < draftInventory.transform.childCount; i++)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(draftInventory.transform.GetChild(i) as RectTransform, Input.mousePosition))
                {
                    string temp = draftInventory.transform.GetChild(i).gameObject.name;
                    switch (temp)
                    {
                        case "run":
                            if (runcardsowned > 0)
                            {
                                draftpoints += runcardcost;
                                runcardsowned -= 1;
                                _runcardsowned.text = runcardsowned.ToString();
                            }
                            break;
                        case "dash":
                            if (dashcardsowned > 0)
                            {
                                draftpoints += dashcardcost;
                                dashcardsowned -= 1;
                                _dashcardsowned.text = dashcardsowned.ToString();
                            }
                            break;
                        case "mjump":
                            if (mjumpcardsowned > 0)
                            {
                                draftpoints += mjumpcardcost;
                                mjumpcardsowned -= 1;
                                _mjumpcardsowned.text = mjumpcardsowned.ToString();
                            }
                            break;
                        case "portal":
                            if (portalcardsowned > 0)
                            {
                                draftpoints += portalcardcost;
                                // Removes the pair granted by one portal purchase, matching the
                                // single-cost refund above.
                                portalcardsowned -= 2;
                                _portalcardsowned.text = portalcardsowned.ToString();
                            }
                            break;
                        case "portup":
                            if (portupcardsowned > 0)
                            {
                                draftpoints += portupcardcost;
                                portupcardsowned -= 1;
                                _portupcardsowned.text = portupcardsowned.ToString();
                            }
                            break;
                    }
                }
            }
        }

        // Rewritten every frame, so the label always shows the current balance.
        draftpointdisplay.text = "Draftpoints left: " + draftpoints;
    }

    /// <summary>
    /// Shows the in-game menu and copies the draft into the game inventory. It also stores the
    /// draft, remaining points included, so a reload can rebuild it. Deactivating this object then
    /// stops its Update from taking further clicks.
    /// </summary>
    public void StartGameMode()
    {
        IngameMenu.SetActive(true);

        gameinventory.runcards = runcardsowned;
        gameinventory.dashcards = dashcardsowned;
        gameinventory.mjumpcards = mjumpcardsowned;
        gameinventory.portalcards = portalcardsowned;
        gameinventory.portupcards = portupcardsowned;

        retry.template.run = runcardsowned;
        retry.template.dash = dashcardsowned;
        retry.template.mjump = mjumpcardsowned;
        retry.template.portal = portalcardsowned;
        retry.template.portup = portupcardsowned;
        retry.template.points = draftpoints;

        this.gameObject.SetActive(false);
    }
}
