using UnityEngine;
using System.Collections;

public class TileBehaviourScript : MonoBehaviour {

    public int id;
    public GameObject snapTo;
    public bool animatePos;

    public bool dragging;
    public GameObject lastGridPosition;
    public float beginScale;

    public bool stopWiggle;
    public Transform text;

    public bool onPosition = true;

    /// <summary>
    /// Holds at most 8 overlapping grid colliders; further hits in one drop are ignored.
    /// </summary>
    Collider2D[] colliderGridItems = new Collider2D[8];
    int colliderHits;

    GridObjectBehaviourScript gridS;
    SpriteRenderer SprRenderer;
    int layerMaskGrid;

    Animator animator;
    TextMesh valueText;
    GameObject[] restItems;

    int _value;
    public int value
    {
        get
        {
            return _value;
        }

        set
        {
            _value = value;
            SetText(value);
        }
    }

    float duration = 0.15f;
    int animateCount;
    int moveCount;
    int animateScaleCount;

    GameObject gameController;
    GameController gameControllerS;

    void Awake()
    {
        SprRenderer = GetComponent<SpriteRenderer>();

        // Starts fully transparent; the red fade in Start makes the tile appear.
        setColor(239, 155, 22, 0);
    }
    // Use this for initialization
    void Start () {
        //Find rest objects (GridObjects paused under first row)
        restItems = GameObject.FindGameObjectsWithTag("Rest");

        //Do a bunch of stuff so tile is layout properly 
        gridS = GameObject.Find("GridObject").GetComponent<GridObjectBehaviourScript>();
        // Tiles are scaled to the grid's item size, and beginScale is read afterwards so drag
        // resizing returns to it.
        gameObject.transform.localScale = new Vector2(gridS.itemSize, gridS.itemSize);

        gameController = GameObject.Find("GameController");
        gameControllerS = gameController.GetComponent<GameController>();

        beginScale = transform.localScale.x;

        StartCoroutine(animateToColor(Color.red, 0.2f, false));
        // Bit mask so the overlap check in checkCollPoints only sees colliders on the "Grid"
        // layer.
        layerMaskGrid = 1 << LayerMask.NameToLayer("Grid");
    }

    void SetText(int value){
        text = transform.FindChild("valueText");
        valueText = text.GetComponent<TextMesh>();
        valueText.text = value.ToString();
    }

    public void firstMove()
    {
        //animate color
        Color32 color = SprRenderer.color;
        // Stops any running colour, move or resize tween so the pickup animations don't fight a
        // previous drop.
        StopAllCoroutines();
        StartCoroutine(animateToColor(new Color32(color.r, color.g, color.b, 200), 0.3f, true));

        //resize tiles
        StartCoroutine(moveTo(valueText.gameObject, new Vector3(-0.32f, 0.26f, 0), 0.1f, true));
        StartCoroutine(resize(gameObject, beginScale * 1.15f, 0.1f, true));

        if(snapTo)
        {
            // Picking a tile up frees the slot it was on before scores are recalculated.
            snapTo.GetComponent<GridItemObject>().reset();
        }
        

        onPosition = false;
        dragging = true;

        //Calculate score
        gridS.calculateGridScores(false);
    }

    public void lastMove()
    {
        //animate scale
        StopAllCoroutines();
        StartCoroutine(resize(gameObject, beginScale, 0.1f, false));
        StartCoroutine(moveTo(valueText.gameObject, new Vector3(0, 0, 0), 0.1f, false));

        dragging = false;
        // Overlaps must be gathered before snapToGrid, which reads colliderHits and
        // colliderGridItems.
        checkCollPoints();
        snapToGrid();
    }

    public void setToPosition(GameObject positionObject)
    {
        snapTo = positionObject;
        GridItemObject gridItem = snapTo.GetComponent<GridItemObject>();

        //change color
        selectColorAnimation(snapTo);
        StartCoroutine(moveToPosition(gridItem.tilePosition, gridItem.tileSortingOrder));
    }

    public void UpdateColor(Color32 color, float duration = 0.3f)
    {
        StartCoroutine(animateToColor(color, duration, true));
    }

    void checkCollPoints()
    {
        // Uses the renderer's bounding box, so only grid items the tile visually overlaps are snap
        // candidates.
        colliderHits = Physics2D.OverlapAreaNonAlloc(GetComponent<Renderer>().bounds.min, GetComponent<Renderer>().bounds.max, colliderGridItems, layerMaskGrid);
    }

    //snap to nerest grid item
    void snapToGrid()
    {
        //Get the nearest GridItem
        float shortestDist = 1e7F;
        for (int i = 0; i < colliderHits; i++)
        {
            Collider2D col = colliderGridItems[i];
            float tempDist = Vector2.Distance(transform.position, col.transform.position);

            //test for distance. Change per px to make the distance expand 
            //(snapping happends based on objects center not tile dimensions)
            if (tempDist < 0)
            {
                tempDist = tempDist * -1;
            }

            if (tempDist < shortestDist)
            {
                // Spawn slots are never chosen as a drop target; if nothing else is hit, snapTo
                // keeps its previous slot.
                if(col.CompareTag("Spawn")){
                    continue;
                }
                shortestDist = tempDist;
                snapTo = col.gameObject;
            }
        }

        // When no slot was ever assigned, the tile is left where it was dropped.
        if (snapTo)
        {
            setGridItemPosition(snapTo);
        }
    }

    void setGridItemPosition(GameObject sT)
    {
        //Global bool
        bool canSwitch = true;

        //Get scripts
        GridItemObject sTG = sT.GetComponent<GridItemObject>();

        //if the GridItem the tile is snapped to has a tile
        if (sTG.currentTile)
        {
            //get script
            TileBehaviourScript sTGT = sTG.currentTile.GetComponent<TileBehaviourScript>();

            //if that tile is on position
            if (sTGT.onPosition)
            {
                //Check if there already is a last position
                if (lastGridPosition)
                {
                    //If last position is from Spawn set the tile to a open space in rest 
                    if (lastGridPosition.CompareTag("Spawn"))
                    {
                        // A tile displaced by one from spawn cannot go back to spawn, so it goes
                        // to the first empty rest slot.
                        GameObject open = PlaceFree(restItems);
                        if (open != null)
                        {
                            //set tile to open spot
                            open.GetComponent<GridItemObject>().setTile(sTGT.value, sTGT.gameObject);

                            //set score board tile to new position
                            sTGT.setToPosition(open);
                        }
                        else
                        {
                            //disable snap
                            canSwitch = false;

                            // With no free rest slot the drop is cancelled and the tile returns to
                            // spawn.
                            snapTo = lastGridPosition;
                        }
                    }
                    else
                    {
                        //set last tile to GridOjbStorage from maintile
                        lastGridPosition.GetComponent<GridItemObject>().setTile(sTGT.value, sTGT.gameObject);

                        //set score board tile to new position
                        sTGT.setToPosition(lastGridPosition);
                    }

                }
            }
            else
            {
                //If tile thats on the grid isnt on its own position
                //set it so tile only lands on another position
                snapTo = lastGridPosition;
            }
        }

        //change color
        selectColorAnimation(snapTo);

        //tile get position from grid item and transform position + color tile
        GridItemObject gridItemS = snapTo.GetComponent<GridItemObject>();
        StartCoroutine(moveToPosition(gridItemS.tilePosition, gridItemS.tileSortingOrder));

        //set position on new grid obj
        if (lastGridPosition.CompareTag("Spawn") && !canSwitch && sTG.currentTile)
        {
            //tile cannot switch and came from spawn: the grid item keeps its tile
        }
        else
        {
            gridItemS.setTile(value, gameObject);
        }

        gridS.calculateGridScores(true);
        lastGridPosition = snapTo;
    }

    GameObject PlaceFree(GameObject[] objects)
    {

        for (int i = 0; i < objects.Length; i++)
        {
            // Returns the first rest slot without a tile, in the order FindGameObjectsWithTag gave
            // them, or null if all are full.
            if (objects[i].GetComponent<GridItemObject>().currentTile == null)
            {
                return objects[i];
            }
        }
        return null;
    }

    void selectColorAnimation(GameObject snapTo){
        StartCoroutine(animateToColor(snapTo.GetComponent<GridItemObject>().tileColor, 0.3f, false));
    }



    void setColor(float r, float g, float b, float a)
    {
        float mult = 255;
        // Colour channels take 0-255 values, e.g. 239 becomes 0.937, while alpha is used unscaled
        // as 0-1.
        SprRenderer.color = new Color(r / mult, g / mult, b / mult, a);
    }

    IEnumerator moveToPosition(Vector3 moveTo, int sortingOrder = 1)
    {
        // Moving tiles fly at z -30 with sorting order 100 so they pass over placed tiles.
        float z = -30;
        moveTo = new Vector3(moveTo.x, moveTo.y, z);

        float elapsedTime = 0;
        Vector3 startingPos = new Vector3(transform.position.x, transform.position.y, z);
        // Lerp reaches moveTo exactly once elapsedTime reaches duration (0.15s), since the factor
        // is clamped to 1.
        while (transform.position != moveTo)
        {
            transform.position = Vector3.Lerp(startingPos, moveTo, (elapsedTime / duration));
            GetComponent<Renderer>().sortingOrder = 100;
            elapsedTime += Time.deltaTime;
            onPosition = false;
            yield return null;
        }

        // A tile back on spawn stays at z -100 and order 100, in front of everything; other slots
        // set z to minus their sorting order.
        if (snapTo == lastGridPosition && lastGridPosition.CompareTag("Spawn"))
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -100);
            GetComponent<Renderer>().sortingOrder = 100;
        }
        else
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -sortingOrder);
            GetComponent<Renderer>().sortingOrder = sortingOrder;
        }

        lastGridPosition = snapTo;
        onPosition = true;
    }

    IEnumerator moveTo(GameObject moveObj, Vector3 position, float dur, bool stop = false)
    {
        //Animate to new color
        float elapsedTime = 0;
        Vector3 startingPos = moveObj.transform.localPosition;

        //keep track of 
        moveCount++;
        while (moveObj.transform.localPosition != position)
        {
            moveObj.transform.localPosition = Vector3.Lerp(startingPos, position, (elapsedTime / dur));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        moveCount--;
    }

    IEnumerator animateToColor(Color32 color, float dur, bool stop)
    {
        //Animate to new color
        float elapsedTime = 0;
        Color32 startingColor = SprRenderer.color;

        //keep track of 
        animateCount++;
        
        while (SprRenderer.color != color)
        {
            SprRenderer.color = Color32.Lerp(startingColor, color, (elapsedTime / dur));
            elapsedTime += Time.deltaTime;

            yield return null;
        }
        animateCount--;
    }


    IEnumerator resize(GameObject obj, float scale, float dur, bool stop)
    {
        //Animate size
        float elapsedTime = 0;

        animateScaleCount++;
        float oldScale = obj.transform.localScale.x;
        
        while (obj.transform.localScale.x != scale)
        {
            float lScale = Mathf.Lerp(oldScale, scale, (elapsedTime / dur));
            obj.transform.localScale = new Vector2(lScale, lScale);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        animateScaleCount--;
    }
}
