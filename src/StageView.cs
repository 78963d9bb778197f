/*
 * Hosts the gameplay area. Opponents, the player ship, bullets, effects and dropped items are all
 * parented under stageContainer. The view also tracks the active ship, the opponents loaded for
 * the current wave, and the effects placed since the last Show. LoadOpponents picks a placement
 * rule from the design type and records each placed controller, and ApplyWaveLoadingChanges later
 * starts those opponents moving. The bounds helpers compare object positions with the edges of
 * trans to clamp objects, report border contact, or wrap objects to the opposite side. Show must
 * run before PlaceEffect or GetEffectsByType, because it creates the effects list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class StageView : Singleton<StageView>
{
    [SerializeField]
    private RectTransform trans;
    [SerializeField]
    private float marginH;
    [SerializeField]
    private float marginV;
    [SerializeField]
    private Vector2 spawnPoint;
    [SerializeField]
    private AudioSource trackSource;
    [SerializeField]
    private RectTransform stageContainer;
    [SerializeField]
    private Image backgroundImage;

    private SpaceShipController activeShip;
    /// <summary>
    /// Entries can belong to opponents that have since been destroyed. Under Unity's overloaded
    /// equality those compare equal to null, which is why the queries below filter on null.
    /// </summary>
    private List<OpponentController> activeOpponents;
    /// <summary>
    /// Replaced with an empty list on every Show, so effects placed before that are no longer
    /// tracked.
    /// </summary>
    private List<Effect> effects;

    void OnEnable()
    {
        // The volume is read from the options each time the view is enabled, so a changed setting
        // takes effect the next time Show activates the view.
        trackSource.volume = OptionsData.musicVolume;
        trackSource.Play();
    }

    //--------------- Controlling Actions ----------------------
    public void Show()
    {
        CursorUtils.HideCursor();
        effects = new List<Effect>();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        CursorUtils.ShowCursor();
        gameObject.SetActive(false);
    }

    //------------------ Adding to the scene ------------------------

    public void LoadOpponents(List<OpponentCreationInfo> opponents, OpponentDesign design, bool initNewList)
    {
        // With false, the opponents are appended to the list built by an earlier call, so several
        // designs can share one list. The first call must pass true, because nothing else creates
        // the list.
        if (initNewList)
            activeOpponents = new List<OpponentController>();

        switch (design.type)
        {
            // Only the first entry is used. An empty list makes the index access throw.
            case OpponentDesignType.SINGLE: LoadSingleOpponent(opponents[0], design.GetMargins()); break;
            case OpponentDesignType.STATIC_GRID: LoadStaticOpponents(opponents, design.GetMargins()); break;
            // GRID and CIRCLE are placed in the same way: each opponent's own offset is applied
            // from the view's margins.
            case OpponentDesignType.GRID: LoadOpponents(opponents, design.GetMargins()); break;
            case OpponentDesignType.CIRCLE: LoadOpponents(opponents, design.GetMargins()); break;
            default: throw new System.IndexOutOfRangeException("Unrecognized opponent design type.");
        }
    }

    private void LoadSingleOpponent(OpponentCreationInfo opp, Vector2 margins)
    {
        // Entries without a controller are skipped and never tracked.
        if (opp.controller == null)
            return;

        opp.controller.transform.SetParent(stageContainer);
        // The target is the container's local origin shifted by the design's margins.
        opp.controller.targetPosition = Vector2.zero + margins;
        // An opponent with spawn data starts at its spawn point. Otherwise it appears directly at
        // its target.
        opp.controller.transform.localPosition = opp.controller.HasSpawnData() ? opp.controller.GetSpawnPoint() : opp.controller.targetPosition;
        activeOpponents.Add(opp.controller);
    }

    void LoadOpponents(List<OpponentCreationInfo> opponents, Vector2 margins)
    {
        foreach (OpponentCreationInfo opp in opponents)
        {
            LoadOpponent(opp, margins);
        }
    }

    void LoadOpponent(OpponentCreationInfo opp, Vector2 margins)
    {
        if (opp.controller == null)
            return;

        opp.controller.transform.SetParent(stageContainer);
        // For example, marginH 50, marginV 20, an offset of (100, 40) and design margins of (10,
        // 0) give a target of (160, 60).
        opp.controller.targetPosition = new Vector2(marginH + opp.offset.x, marginV + opp.offset.y) + margins;
        opp.controller.transform.localPosition = opp.controller.HasSpawnData() ? opp.controller.GetSpawnPoint() : opp.controller.targetPosition;
        activeOpponents.Add(opp.controller);
    }


    void LoadStaticOpponents(List<OpponentCreationInfo> opponents, Vector2 margins)
    {
        foreach (OpponentCreationInfo opp in opponents)
        {
            LoadStaticOpponent(opp, margins);
        }
    }

    void LoadStaticOpponent(OpponentCreationInfo opp, Vector2 margins)
    {
        if (opp.controller == null)
            return;

        opp.controller.transform.SetParent(stageContainer);
        // Static placement is measured from the top-left corner of trans, with the offset's y
        // counted downward. For example, a left edge of -400, a top edge of 300, margins of 50 and
        // 20 and an offset of (100, 40) give (-250, 240). The center-alignment offset and the
        // design margins are added after that.
        opp.controller.targetPosition = new Vector2(trans.GetLeftEdgePosition(true) + marginH + opp.offset.x, trans.GetTopEdgePosition(true) - (marginV + opp.offset.y)) + opp.centerAlignmentOffset + margins;
        opp.controller.transform.localPosition = opp.controller.HasSpawnData() ? opp.controller.GetSpawnPoint() : opp.controller.targetPosition;
        activeOpponents.Add(opp.controller);
    }



    public void LoadShip(SpaceShipController ship)
    {
        ship.transform.SetParent(stageContainer);
        // spawnPoint is a local position inside stageContainer, so it is applied after the ship is
        // reparented. The ship is activated only once it is in place.
        ship.transform.localPosition = spawnPoint;
        activeShip = ship;
        ship.Activate();
    }

    public void LoadTrack(AudioClip track)
    {
        // The playing state is captured before Stop, so swapping the clip resumes music only if it
        // was already playing.
        var isPlaying = trackSource.isPlaying;
        trackSource.Stop();
        trackSource.clip = track;
        if (isPlaying)
            trackSource.Play();
    }

    //--------------- Stage Restrictions ------------------------

    /// <summary>   
    /// Checks whether an active RectTransform is currently inside the StageView window.      
    /// </summary>     
    /// <param name="trans">Target object's RectTransform</param>  
    /// <returns>true - inside; false - otherwise</returns>
    public bool IsInside(RectTransform trans)
    {
        // The parameter shadows the field, so this.trans is the stage's own rect.
        return trans.IsInsideAnotherRect(this.trans);
    }

    public bool IsInsideContainer(Transform trans)
    {
        // Only direct children of the container count. Objects nested deeper return false.
        return trans.parent == stageContainer;
    }

    public void SetBulletParent(BulletController bullet)
    {
        bullet.transform.SetParent(stageContainer);
    }

    /// <summary>
    /// Prevents a target object to get out of the bounds of the stage.
    /// </summary>
    public void ClampObject(RectTransform objTrans)
    {
        Vector2 pos = objTrans.position;
        // The limits are inset by the object's full width and height, not half. At a limit the
        // object's position sits one width or height inside the stage edge.
        objTrans.position = new Vector2(Mathf.Clamp(pos.x, trans.GetLeftEdgePosition() + objTrans.rect.width, trans.GetRightEdgePosition() - objTrans.rect.width),
                                        Mathf.Clamp(pos.y, trans.GetBottomEdgePosition() + objTrans.rect.height, trans.GetTopEdgePosition() - objTrans.rect.height));
    }

    /// <summary>
    /// Returns 1 - if object is on the left border; 2 - if object is on the right border; 0 - BII.
    /// </summary>
    public int IsOnHorizontalStageBorder(RectTransform objTrans)
    {
        Vector2 pos = objTrans.position;
        // This uses the same limits as ClampObject, so an object just clamped to the left reports
        // 1. The left side is checked first.
        if (pos.x <= trans.GetLeftEdgePosition() + objTrans.rect.width)
            return 1;
        if (pos.x >= trans.GetRightEdgePosition() - objTrans.rect.width)
            return 2;
        return 0;
    }

    /// <summary>
    /// Returns 1 - if object is on the bottom border; 2 - if object is on the top border; 0 - BII.
    /// </summary>
    public int IsOnVerticalStageBorder(RectTransform objTrans)
    {
        Vector2 pos = objTrans.position;
        // This mirrors the horizontal check with heights. The bottom side takes precedence.
        if (pos.y <= trans.GetBottomEdgePosition() + objTrans.rect.height)
            return 1;
        if (pos.y >= trans.GetTopEdgePosition() - objTrans.rect.height)
            return 2;
        return 0;
    }


    //---------------- Getters & Setters ------------------------
    public RectTransform GetSpaceShipTrans()
    {
        // Returns null when no ship has been loaded.
        return activeShip != null ? activeShip.GetComponent<RectTransform>() : null;
    }

    public void PlaceEffect(Effect effect, bool underShip = false)
    {
        // The effect is recorded even when no ship is active.
        effects.Add(effect);
        effect.transform.SetParent(stageContainer);

        if (activeShip == null)
            return;

        if (underShip)
            activeShip.transform.SetAsLastSibling();
    }

    public void PlaceDroppedItem(DroppedItemController droppedItem)
    {
        droppedItem.transform.SetParent(stageContainer);
    }

    public void PlaceOpponent(OpponentController opponent)
    {
        opponent.transform.SetParent(stageContainer);
    }

    public void Clear()
    {
        // Removes every child except those carrying a component listed in CanBeCleared. The ship,
        // effects, bullets and dropped items survive, while opponents and other objects are
        // destroyed.
        for (int i = stageContainer.childCount - 1; i >= 0; --i)
            if (CanBeCleared(stageContainer.GetChild(i)))
                Destroy(stageContainer.GetChild(i).gameObject);
    }

    private bool CanBeCleared(Component objTrans)
    {
        var componentsTypesThatCannotBeCleared = new[]
        {
            typeof(SpaceShipController),
            typeof(Effect),
            typeof(BulletController),
            typeof(DroppedItemController)
        };
        // Returns true only if the object has none of the listed component types.
        return componentsTypesThatCannotBeCleared.All(type => objTrans.GetComponent(type) == null);
    }

    /// <summary>
    /// Matches any child with a T component on its own GameObject. Clear(System.Type) does the same
    /// for a type chosen at run time.
    /// </summary>
    public void Clear<T>() where T : Object
    {
        for (int i = stageContainer.childCount - 1; i >= 0; --i)
            if (stageContainer.GetChild(i).GetComponent<T>() != null)
                Destroy(stageContainer.GetChild(i).gameObject);
    }

    public void Clear(System.Type type)
    {
        for (int i = stageContainer.childCount - 1; i >= 0; --i)
            if (stageContainer.GetChild(i).GetComponent(type) != null)
                Destroy(stageContainer.GetChild(i).gameObject);
    }

    public void ClearAll()
    {
        for (int i = stageContainer.childCount - 1; i >= 0; --i)
            Destroy(stageContainer.GetChild(i).gameObject);
    }

    public int GetActiveOpponentsCount()
    {
        // Destroyed opponents compare equal to null, so only live ones are counted.
        return activeOpponents.Count(opp => opp != null);
    }

    public void KillAllOpponents()
    {        
        // Destroy takes effect at the end of the frame, and the list keeps its entries. The count
        // falls once the objects are gone.
        foreach (var opp in activeOpponents.Where(opp => opp != null))        
            Destroy(opp.gameObject);        
    }

    public SpaceShipController GetActiveSpaceShip()
    {
        return activeShip;
    }

    //------------------ Move -----------------------

    public void MoveOnTheOtherSideIfNecessary(RectTransform objTrans, float threshold = 0)
    {
        // At most one wrap is applied per call, in the order left, right, top, bottom. An object
        // must be fully beyond an edge by more than threshold to wrap. For example, with the
        // stage's left edge at -400 and a threshold of 10, an object whose right edge is at -411
        // moves to half its width past the right edge.
        if (objTrans.GetRightEdgePosition(true) < trans.GetLeftEdgePosition(true) - threshold)
            objTrans.localPosition = new Vector2(trans.GetRightEdgePosition(true) + objTrans.rect.width / 2, objTrans.localPosition.y);
        else if (objTrans.GetLeftEdgePosition(true) > trans.GetRightEdgePosition(true) + threshold)
            objTrans.localPosition = new Vector2(trans.GetLeftEdgePosition(true) - objTrans.rect.width / 2, objTrans.localPosition.y);
        else if (objTrans.GetBottomEdgePosition(true) > trans.GetTopEdgePosition(true) + threshold)
            objTrans.localPosition = new Vector2(objTrans.localPosition.x, trans.GetBottomEdgePosition(true) - objTrans.rect.height / 2);
        else if (objTrans.GetTopEdgePosition(true) < trans.GetBottomEdgePosition(true) - threshold)
            objTrans.localPosition = new Vector2(objTrans.localPosition.x, trans.GetTopEdgePosition(true) + objTrans.rect.height / 2);
    }

    public void ApplyWaveLoadingChanges(Wave wave)
    {
        // If any design in the wave has a spawn side, the whole wave uses spawn-point movement.
        // Opponents without spawn data are then not started here.
        if (wave.designs.Any(design => design.spawnSide != OpponentSpawnSide.NONE))
            ActivateOpponentsMovingToSpawnPoint();
        else
            ActivateOpponentsMoving();
    }

    private void ActivateOpponentsMoving()
	{
        foreach (var opponent in activeOpponents)
		{
            // Static opponents are never started.
            if (!opponent.IsStatic())
                opponent.StartMoving();
		}
	}

    private void ActivateOpponentsMovingToSpawnPoint()
	{
        foreach (var opponent in activeOpponents)
        {
            if (opponent.HasSpawnData())
                opponent.StartMovingToSpawnPoint();
        }
    }

    public void SetBackground(Texture2D backgnd)
    {
        // Creates a new sprite covering the whole texture, with a centered pivot, on every call.
        backgroundImage.sprite = Sprite.Create(backgnd, new Rect(0, 0, backgnd.width, backgnd.height), new Vector2(0.5f, 0.5f));
    }

    public Vector2 GetMargins()
    {
        return new Vector2(marginH, marginV);
    }

    public RectTransform GetTrans()
    {
        return trans;
    }

    public List<OpponentController> GetActiveOpponents()
	{
        // Returns a new list, so callers can change it without affecting the tracked opponents.
        return activeOpponents.ToList();
	}

    public List<T> GetEffectsByType<T>() where T : Effect
	{
        // Compares exact types, so effects of a subclass of T are not returned.
        return effects.Where(effect => effect.GetType() == typeof(T)).Select(effect => (T)effect).ToList();
	}
}
