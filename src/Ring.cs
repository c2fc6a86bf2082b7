/*
 * Builds and drives one ring of a level. Init reads the shared LevelSettings to set the ring's
 * indices, picks a theme texture and a player trail, hands the ring's radii, walls and objects to
 * RingAnimator, and then spawns holes, keys and visual marks. Ring parameters live in a static
 * table keyed by relative index, which SetRingParameters fills and SetRelativeIndex reads. Rings
 * are linked through NextRing and PreviousRing, and a ring's external side shares the previous
 * ring's holes, so hole queries and placement reach across that link. Free angles are found by
 * stepping around the circle in 5- or 1-degree steps and testing overlap with RingObjectUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Ring : MonoBehaviour
{
    public const int IncorrectInitialPosition = -1;

    #region Serialize fields
    [SerializeField]
    private RingRadius ExternalRadius;
    [SerializeField]
    private RingRadius BaseRadius;
    [SerializeField]
    private RingRadius InternalRadius;
    [SerializeField]
    private RingWall ExternalWall;
    [SerializeField]
    private RingWall BackWall;
    [SerializeField]
    private RingBackground Background;
    [SerializeField]
    private FinalRingMark FinalRingMarkInside;
    [SerializeField]
    private FinalRingMark FinalRingMarkOutside;
    [SerializeField]
    private RingAnimator RingAnimator;
    [SerializeField]
    private RingIncidentsManager RingIncidentsManager;
    [SerializeField]
    private GameObject HolePrefab;
    [SerializeField]
    private GameObject HoleKeyPrefab;
    [SerializeField]
    private GameObject VisualMarkPrefab;
    #endregion
    #region Base properties
    public Ring NextRing { get; set; }
    public Ring PreviousRing { get; set; }
    public int AbsoluteIndex { get; private set; }
    public int RelativeIndex { get; private set; }
    public int IndexFromStart { get; private set; }
    public bool IsFinalRing { get; private set; }
    public RingStyle CurentRingStyle { get; private set; }
    public RingParameters CurentRingParameters { get; private set; }
    /// <summary>
    /// Objects owned by this ring. AttachToRing moves an object here from its former ring's list,
    /// and the next ring reads the holes in this list as its external holes.
    /// </summary>
    private List<RingObject> ringObjects = new List<RingObject>();
    protected LevelSettings LevelSettings
    {
        get
        {
            return GameManager.LevelSettings;
        }
    }
    /// <summary>
    /// Texture created for this ring. It is null when the theme has no back texture or reuses the
    /// texture RingTexturesManager already shows. It is passed to RingAnimator in Init.
    /// </summary>
    private RingTexture ActualTexture;
    public GameTheme GameTheme { get; private set; }
    /// <summary>
    /// Clone made by SetPlayerTrailHolder and parented under BaseRadius. It stays null when no
    /// source holder is found.
    /// </summary>
    public PlayerTrailHolder PlayerTrailHolder;
    #endregion

    /// <summary>
    /// Shared by all rings and keyed by relative index. SetRelativeIndex clamps a missing key to
    /// the smallest or largest key, so the table must hold at least one entry before that call.
    /// </summary>
    private static Dictionary<int, RingParameters> RingParameters = new Dictionary<int, RingParameters>();
    /// <summary>
    /// BaseWallWidth and BaseObjectScale stay 0 until SetRingParameters runs.
    /// </summary>
    public static float BaseWallWidth = 0;
    public static float BaseObjectScale = 0;

    /// <summary>
    /// Replaces the parameter table and base sizes for every ring at once. It has to run before any
    /// ring calls SetRelativeIndex, which indexes this table directly.
    /// </summary>
    public static void SetRingParameters(Dictionary<int, RingParameters> ringParameters, float wallWidth, float objectBaseScale)
    {
        RingParameters = ringParameters;
        BaseWallWidth = wallWidth;
        BaseObjectScale = objectBaseScale;
    }
    /// <summary>
    /// Returns null for an unknown index instead of throwing, unlike the direct lookup in
    /// SetRelativeIndex.
    /// </summary>
    public static RingParameters GetRingParameters(int index)
    {
        if(RingParameters.ContainsKey(index))
            return RingParameters[index];
        return null;
    }

    #region Rings_Logic
    /// <summary>
    /// The order of steps matters. SetParameters fills AbsoluteIndex, IndexFromStart and
    /// IsFinalRing, which every later step reads. SetStyleAndTexture sets GameTheme, which
    /// SetRelativeIndex later needs, and ActualTexture, which is handed to RingAnimator below.
    /// </summary>
    public void Init(int absoluteIndex)
    {
        SetParameters(absoluteIndex);

        // The inside mark is switched on only for the final ring of an inward level. The outside
        // mark keeps whatever active state it already has.
        if (IsFinalRing && LevelSettings.LevelDirection == LevelDirectionMode.InsideRings)
            FinalRingMarkInside.gameObject.SetActive(true);

        #region Touch sorting orders
        // Every visual part takes AbsoluteIndex as its sorting order, so the parts of one ring
        // share a value and rings are layered by index.
        Background.SetSortingOrder(AbsoluteIndex);
        ExternalWall.SetSortingOrder(AbsoluteIndex);
        FinalRingMarkInside.SetSortingOrder(AbsoluteIndex);
        FinalRingMarkOutside.SetSortingOrder(AbsoluteIndex);

        SetStyleAndTexture();
        SetPlayerTrailHolder();

        #endregion

        gameObject.name = "Ring " + IndexFromStart;

        // Handed over before holes, keys and marks are generated below.
        RingAnimator.SetObjectsToAnimate(ExternalRadius, BaseRadius, InternalRadius, Background, ActualTexture, ExternalWall, 
            BackWall, FinalRingMarkInside, FinalRingMarkOutside, ringObjects);
        
        // Holes come first so that the key and the marks placed next are checked against them.
        GenerateHoles();
        GenerateFinalHoleKey();
        GenerateVisualMarks();
    }
    /// <summary>
    /// With fixed rings, IndexFromStart equals AbsoluteIndex and the final ring is the one at
    /// FinalRingIndex. Otherwise the index is shifted by VisibleRingsBefore and no ring is final.
    /// For example, absolute 3 with 5 rings visible before gives -2, and GenerateHoles then skips
    /// that ring.
    /// </summary>
    private void SetParameters(int absoluteIndex)
    {
        AbsoluteIndex = absoluteIndex;
        
        if (LevelSettings.FixedRings)
        {
            IndexFromStart = AbsoluteIndex;
            IsFinalRing = LevelSettings.FinalRingIndex == IndexFromStart;
        }
        else
        {
            IndexFromStart = AbsoluteIndex - GameManager.VisibleRingsBefore;
            IsFinalRing = false;
        }
    }
    /// <summary>
    /// If the theme's back sprite is the one RingTexturesManager currently shows, that texture is
    /// re-sorted to this ring's index instead of being copied, and ActualTexture stays null. A
    /// different non-null sprite gets a new texture, and no sprite leaves ActualTexture null.
    /// </summary>
    private void SetStyleAndTexture()
    {
        GameTheme = ThemesPlayersManager.Instance.GetThemeForRing(this, LevelSettings);
        RingTexture noRepatTexture = RingTexturesManager.Instance.ActualTexture;
        if (noRepatTexture != null && GameTheme.BackTexture == noRepatTexture.Sprite)
        {
            noRepatTexture.SetSortingOrder(AbsoluteIndex);
            ActualTexture = null;
        }
        else if (GameTheme.BackTexture != null)
        {
            ActualTexture = RingTexturesManager.Instance.AddNewTexture(GameTheme.BackTexture, GameTheme.TextureColor, GameTheme.TextureRotation);
            ActualTexture.SetSortingOrder(AbsoluteIndex); 
            ActualTexture.gameObject.name = "Texture for ring " + IndexFromStart;
        }
        else ActualTexture = null;
    }
    private void SetPlayerTrailHolder()
    {
        // Uses the live player's holder when a player exists, otherwise the current one from
        // ThemesPlayersManager. It returns early when neither exists.
        var trailHolder = GameManager.Instance.Player == null ? ThemesPlayersManager.Instance.GetCurrentPlayerTrailHolder(LevelSettings) : GameManager.Instance.Player.PlayerTrailHolder;
        if (trailHolder == null) return; 
        var trailHolderObject = Instantiate(trailHolder.gameObject);
        // This local hides the field of the same name; the field is assigned only on the last
        // line.
        var PlayerTrailHolder = trailHolderObject.GetComponent<PlayerTrailHolder>();
        trailHolderObject.transform.SetParent(BaseRadius.transform);

        // Sets the trail's custom simulation space to BaseRadius so its particles are simulated
        // relative to that radius transform.
        var main = PlayerTrailHolder.PlayerTrail.main;
        main.customSimulationSpace = BaseRadius.transform;

        PlayerTrailHolder.gameObject.SetActive(true);
        this.PlayerTrailHolder = PlayerTrailHolder;
    }

    #region Ring Objects (Holes, items, ...)
    /// <summary>
    /// Returns this ring's own objects plus the previous ring's holes, because those holes count on
    /// this ring's external side. When PreviousRing is null the list itself is returned.
    /// </summary>
    public IEnumerable<RingObject> GetRingObjects()
    {
        if (PreviousRing == null)
            return ringObjects;
        else 
            return ringObjects.Concat(PreviousRing.ringObjects.Where(ro => ro is Hole));
    }
    public IEnumerable<T> GetRingObjects<T>() where T : RingObject
    {
        return GetRingObjects().OfType<T>();
    }
    public IEnumerable<T> GetRingObjects<T>(RingRadiusType radiusType) where T : RingObject
    {
        // On the external radius, the previous ring's holes are also counted as occupying angles.
        // Other radius types see only this ring's own objects.
        if (radiusType == RingRadiusType.External && PreviousRing != null)
            return ringObjects.Where(ob => ob.RingRadiusType == radiusType).OfType<T>().Concat(GetExternalHoles().OfType<T>());
        return ringObjects.Where(ob => ob.RingRadiusType == radiusType).OfType<T>();
    }
    /// <summary>
    /// Returns the previous ring's holes, which this ring treats as its external holes. The result
    /// is empty for a ring with no predecessor.
    /// </summary>
    public IEnumerable<Hole> GetExternalHoles()
    {
        if (PreviousRing == null)
            return new List<Hole>();
        return PreviousRing.ringObjects.OfType<Hole>();
    }
    /// <summary>
    /// Returns every hole this ring owns. GenerateHoles puts them on the internal radius.
    /// </summary>
    public IEnumerable<Hole> GetInternalHoles()
    {
        return ringObjects.OfType<Hole>();
    }
    public IEnumerable<Hole> GetAllHoles()
    {
        return GetInternalHoles().Concat(GetExternalHoles());
    }
    #endregion

    #region Ring Objects positions and height
    /// <summary>
    /// Returns null for any radius type other than the three listed.
    /// </summary>
    public RingRadius GetRadius(RingRadiusType radiusType)
    {
        switch(radiusType)
        {
            case RingRadiusType.Internal: 
                return InternalRadius;
            case RingRadiusType.External: 
                return ExternalRadius;
            case RingRadiusType.Base: 
                return BaseRadius;
            default: 
                return null;
        }
    }
    /// <summary>
    /// Returns the matching radius's ActualScale, or 0 for any other type.
    /// </summary>
    public float GetRadiusValue(RingRadiusType radiusType)
    {
        switch (radiusType)
        {
            case RingRadiusType.Internal:
                return InternalRadius.ActualScale;
            case RingRadiusType.External:
                return ExternalRadius.ActualScale;
            case RingRadiusType.Base:
                return BaseRadius.ActualScale;
            default:
                return 0;
        }
    }
    /// <summary>
    /// A ring's internal edge meets the next ring's external wall, so the internal width comes from
    /// NextRing, or 0 when there is none. Base and any other type give 0.
    /// </summary>
    public float GetWallWidth(RingRadiusType radiusType)
    {
        switch (radiusType)
        {
            case RingRadiusType.Internal:
                return NextRing != null ? NextRing.ExternalWall.ActualWidth : 0;
            case RingRadiusType.External:
                return ExternalWall.ActualWidth;
            default:
                return 0;
        }
    }
    #endregion

    #region Ring style control
    /// <summary>
    /// Skips the work when the index is unchanged and animation is on; a call without animation
    /// always reapplies. An index with no parameters uses the nearest end key: with keys 0..4,
    /// index 7 uses parameters 4. The ring is then set immediately and hidden.
    /// </summary>
    public void SetRelativeIndex(int index, bool animation = true, bool start = false)
    {
        if (index == RelativeIndex && animation)
            return;

        // Stores the requested index, not the clamped one. A later animated call with the same
        // out-of-range value therefore returns early.
        RelativeIndex = index;

        bool keepActive = true;
        if (!RingParameters.ContainsKey(index))//hide if no params for index
        {
            if (index > RingParameters.Keys.Max())
                index = RingParameters.Keys.Max();
            else if (index < RingParameters.Keys.Min())
                index = RingParameters.Keys.Min();
            keepActive = false;
        }

        CurentRingParameters = RingParameters[index];
        CurentRingStyle = GameTheme.GetStyleForRelativeIndex(index);
        
        // With fixed rings, the ring at RingsCount - 1 gets reshaped parameters with no inner
        // radius.
        if (LevelSettings.FixedRings && IndexFromStart == LevelSettings.RingsCount.Value - 1)
            ModifyParametersForFinalRing();
        if (keepActive)
        {
            gameObject.SetActive(true);
            if (animation)
                RingAnimator.StartAnimation(CurentRingParameters, CurentRingStyle, start);
            else RingAnimator.SetParametersImmediatelly(CurentRingParameters, CurentRingStyle);
        }
        else
        {
            RingAnimator.SetParametersImmediatelly(CurentRingParameters, CurentRingStyle);
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// One instance shared by all rings. ModifyParametersForFinalRing overwrites its fields in
    /// place and points CurentRingParameters at it.
    /// </summary>
    private static RingParameters FinalRingParameters = new RingParameters();
    /// <summary>
    /// Keeps the external radius, sets the inner radius to 0 and puts the base radius halfway. For
    /// example, external 10 and base 8 give width 10, base 5 and object scale 8 / 5 = 1.6. The zero
    /// check covers an external radius of 0.
    /// </summary>
    private void ModifyParametersForFinalRing()
    {
        FinalRingParameters.ExternalRadius = CurentRingParameters.ExternalRadius;
        FinalRingParameters.InternalRadius = 0;
        FinalRingParameters.RingWidth = FinalRingParameters.ExternalRadius - FinalRingParameters.InternalRadius;
        FinalRingParameters.BaseRadius = Mathf.Lerp(FinalRingParameters.ExternalRadius, FinalRingParameters.InternalRadius, 0.5f);
        FinalRingParameters.RingObjectScale = FinalRingParameters.BaseRadius == 0 ? 1 : CurentRingParameters.BaseRadius / FinalRingParameters.BaseRadius;
        FinalRingParameters.HoleScale = CurentRingParameters.HoleScale;
        FinalRingParameters.RingObjectRotationMult = CurentRingParameters.RingObjectRotationMult;
        CurentRingParameters = FinalRingParameters;
    }
    #endregion

    #region RingObect attachment
    /// <summary>
    /// Removes the object from its old ring's list first, so that two rings never both count it. It
    /// is then parented under its own radius when forceToRadius is set, else under BaseRadius,
    /// keeping its world position.
    /// </summary>
    public void AttachToRing(RingObject ringObject, bool forceToRadius = false)
    {
        if(ringObject.ParentRing != null)
            ringObject.ParentRing.ringObjects.Remove(ringObject);

        ringObjects.Add(ringObject);
        var parent = forceToRadius ? GetRadius(ringObject.RingRadiusType).transform : BaseRadius.transform;
        ringObject.transform.SetParent(parent, true);
        ringObject.ParentRing = this;
    }
    /// <summary>
    /// Removes the object only from this ring's list. With destroy false the object stays alive but
    /// no longer appears in this ring's queries.
    /// </summary>
    public void DetachFromRing(RingObject ringObject, bool destroy = true)
    {
        ringObjects.Remove(ringObject);
        if(destroy)
            Destroy(ringObject.gameObject);
    }
    #endregion

    public void UpdateObject()
    {
        RingAnimator.UpdateRAObject();
        // Iterates over a copy because an object's update may attach or detach objects. Changing
        // the list during a foreach over it would throw.
        foreach (var ringObject in ringObjects.ToArray())
            ringObject.UpdateRAObject();
        RingIncidentsManager.UpdateRAObject();
    }

    #region Holes logic
    /// <summary>
    /// No holes are made for rings before the start (negative IndexFromStart) or for the final ring
    /// of an inward level. The ring holding the final hole gets exactly one hole of
    /// FinalRingHoleSize; other rings get CountOnRadius holes.
    /// </summary>
    private void GenerateHoles()
    {
        if (IndexFromStart < 0 || (IsFinalRing && LevelSettings.LevelDirection == LevelDirectionMode.InsideRings))
            return;
        HolesSettings holesSettings = LevelSettings.GetHolesSettingsForRing(IndexFromStart);
        if (holesSettings == null) return;

        bool holeForFinal = IsHoleForFinal();
        bool holeForTutorial = IsHoleForTutorial();
        HoleAutoChangeStateMode acs = LevelSettings.HolesAutoChangeState;
        HoleManualOpenMode hmo = LevelSettings.HolesManualOpen;
        // The final hole reads its own initial-state setting instead of the common one.
        HoleAutoChangeStateInitialState acsis = holeForFinal ? LevelSettings.FinalHoleAutoChangeStateInitialState : LevelSettings.HolesAutoChangeStateInitialState;
        int holesCount = holeForFinal ? 1 : holesSettings.CountOnRadius.Value;
        int realHolesCount = 0;
        var currentPositioningType = holesSettings.PositioningType;
        // Holes are placed with progressively looser spacing rules until at least one fits. The
        // enum is incremented past each failed type and the loop stops once it passes SuperTight. If
        // any hole is placed in a pass, later passes are skipped, so one crowded pass can yield
        // fewer holes than CountOnRadius.
        do
        {
            for (int i = 0; i < holesCount; i++)
            {
                var initialOpened = IsNewHoleInitialOpened(acs, hmo, acsis);
                var hole = GenerateHole(RingRadiusType.Internal, holeForFinal ? GameSettings.FinalRingHoleSize : holesSettings.Size.Value, holesSettings.SafeZone, initialOpened,
                    holeForFinal, holeForTutorial, currentPositioningType);
                if (hole != null)
                {
                    realHolesCount++;
                    if (acs == HoleAutoChangeStateMode.Cycled)
                        hole.ScheduleAutoOpenClose();
                }
            }
            // This relies on HolePositioningType values being ordered from strictest to loosest,
            // ending at SuperTight.
            currentPositioningType = currentPositioningType + 1;
        } while (holesCount > 0 && realHolesCount == 0 && currentPositioningType <= HolePositioningType.SuperTight);

        if (realHolesCount > 0 && acs == HoleAutoChangeStateMode.Manual && hmo == HoleManualOpenMode.Key)
            GenerateKey(false);
    }
    /// <summary>
    /// Final and tutorial holes take fixed angles from GameSettings and skip the overlap search, so
    /// they are never rejected. Any other hole that finds no free angle under the given positioning
    /// type is destroyed, and null is returned.
    /// </summary>
    private Hole GenerateHole(RingRadiusType radius, float size, float safeZone, bool initialOpened, bool holeForFinal, 
                              bool holeForTutorial, HolePositioningType currentPositioningType)
    {
        var holeGO = Instantiate(HolePrefab);
        var hole = holeGO.GetComponent<Hole>();
        hole.InitHole(size, safeZone, initialOpened, holeForFinal);
        hole.SetRingRadius(radius);
        if (holeForFinal)
            hole.SetPosition(GameSettings.FinalRingHolePosition);
        else if (holeForTutorial)
            hole.SetPosition(GameSettings.TutorialFirstRingHolePosition);
        else if (!SetFreePositionForHole(hole, currentPositioningType))
        {
            Destroy(holeGO);
            return null;
        }
        AttachToRing(hole, true);
        return hole;
    }
    /// <summary>
    /// None leaves holes open. Manual opens them only in Opened mode. Cycled follows the
    /// initial-state setting, where Random is a coin flip. Any unmatched value falls through to
    /// open.
    /// </summary>
    private bool IsNewHoleInitialOpened(HoleAutoChangeStateMode acs, HoleManualOpenMode hmo, HoleAutoChangeStateInitialState acsis)
    {
        if (acs == HoleAutoChangeStateMode.None)
            return true;
        else if (acs == HoleAutoChangeStateMode.Manual)
            return hmo == HoleManualOpenMode.Opened;
        else if (acs == HoleAutoChangeStateMode.Cycled)
            switch (acsis)
            {
                case HoleAutoChangeStateInitialState.Opened:
                    return true;
                case HoleAutoChangeStateInitialState.Closed:
                    return false;
                case HoleAutoChangeStateInitialState.Random:
                    return UnityEngine.Random.value < 0.5f;
            }
        return true;
    }
    /// <summary>
    /// Inward levels open this ring's own holes. Outward levels open the previous ring's holes,
    /// which sit on this ring's external side.
    /// </summary>
    public void OpenHoles()
    {
        if (LevelSettings.LevelDirection == LevelDirectionMode.InsideRings)
            OpenHolesInternal();
        else if (PreviousRing != null)
            PreviousRing.OpenHolesInternal();
    }
    private void OpenHolesInternal()
    {
        // Final holes use their own delay and opening time; the rest share the common settings.
        foreach (var hole in GetInternalHoles())
            if (hole.HoleForFinal)
                hole.OpenHoleWithDelay(LevelSettings.FinalHoleManualOpenDelay, LevelSettings.FinalHoleManualOpeningTime);
            else hole.OpenHoleWithDelay(LevelSettings.HolesManualOpenDelay, LevelSettings.HolesManualOpeningTime);
    }
    /// <summary>
    /// nextRing true closes the previous ring's holes instead of this ring's; nothing happens if
    /// there is no previous ring.
    /// </summary>
    public void CloseHoles(bool nextRing)
    {
        if (!nextRing)
            CloseHolesInternal();
        else if (PreviousRing != null)
            PreviousRing.CloseHolesInternal();
    }
    private void CloseHolesInternal()
    {
        // CloseUsedHole closes only the player's last used hole, without checking which ring owns
        // it, and reads GameManager.Instance.Player.
        if (LevelSettings.HolesManualClose == HoleManualCloseMode.CloseAllHoles)
            foreach (var hole in GetInternalHoles())
                hole.CloseHole(LevelSettings.HolesManualClosingTime, null);
        else if(LevelSettings.HolesManualClose == HoleManualCloseMode.CloseUsedHole && GameManager.Instance.Player.LastUsedHole != null)
            GameManager.Instance.Player.LastUsedHole.CloseHole(LevelSettings.HolesManualClosingTime, null);
    }
    /// <summary>
    /// Returns true for a ring with no holes, because All over an empty sequence is true.
    /// </summary>
    public bool IsAllHolesClosed()
    {
        return GetInternalHoles().All(h => h.OpenPercent == 0);
    }
    private void GenerateFinalHoleKey()
    {
        // The remote key is generated as a final key, on whichever ring RemoteKeyRingIndex names.
        if (LevelSettings.IsRemoteKey && IndexFromStart == LevelSettings.RemoteKeyRingIndex)
            GenerateKey(true);
    }
    /// <summary>
    /// A key that finds no free angle is destroyed, so the ring ends up without it.
    /// </summary>
    private void GenerateKey(bool finalKey = false)
    {
        var holeKeyGO = Instantiate(HoleKeyPrefab);
        var holeKey = holeKeyGO.GetComponent<HoleKey>();
        holeKey.InitHoleKey(finalKey);
        if (!SetFreePositionForItem(holeKey))
        {
            Destroy(holeKeyGO);
            return;
        }
        AttachToRing(holeKey, false);
    }
    /// <summary>
    /// On outward levels the final ring itself holds the final hole. On inward levels the ring just
    /// before FinalRingIndex holds it, since the final ring gets no holes. This is never true
    /// without fixed rings.
    /// </summary>
    private bool IsHoleForFinal()
    {
        if (!LevelSettings.FixedRings)
            return false;
        return (LevelSettings.LevelDirection == LevelDirectionMode.OutsideRings && IsFinalRing)
            || (LevelSettings.LevelDirection == LevelDirectionMode.InsideRings && IndexFromStart == LevelSettings.FinalRingIndex - 1);
    }
    private bool IsHoleForTutorial()
    {
        return GameManager.Instance.IsTutorialMode && IndexFromStart == LevelSettings.StartRing;
    }
    #endregion

    #region VM logic
    /// <summary>
    /// Missions get no marks. Arcade and Hell put a Record mark on the saved record ring and a
    /// LastResult mark on the last reached ring; one ring can get both.
    /// </summary>
    private void GenerateVisualMarks()
    {
        if (LevelSettings.IsMission)
            return;
        if (LevelSettings.IsArcade)
        {
            if (IndexFromStart == PlayerData.ArcadeRecordRing)
                GenerateVisualMark(VisualMarkType.Record);
            if (IndexFromStart == PlayerData.ArcadeLastRing)
                GenerateVisualMark(VisualMarkType.LastResult);
        }  
        else if (LevelSettings.IsHell)
        {
            if (IndexFromStart == PlayerData.HellRecordRing)
                GenerateVisualMark(VisualMarkType.Record);
            if (IndexFromStart == PlayerData.HellLastRing)
                GenerateVisualMark(VisualMarkType.LastResult);
        }
    }
    /// <summary>
    /// The free-position search also picks the mark's radius. The mark is attached under
    /// BaseRadius, not under that radius's transform.
    /// </summary>
    private void GenerateVisualMark(VisualMarkType markType)
    {
        var visualMarkGO = Instantiate(VisualMarkPrefab);
        var visualMark = visualMarkGO.GetComponent<VisualMark>();
        visualMark.InitVisualMark(markType);
        SetFreePositionForVisualMark(visualMark);
        visualMark.SetSortingOrder(AbsoluteIndex);
        AttachToRing(visualMark, false);
    }
    #endregion
    #endregion

    #region Position logic
    /// <summary>
    /// Checks every hole on this ring and the previous ring, with a test that depends on the
    /// positioning type. SuperTight tests only overlap of hole widths, and Tight adds safe zones.
    /// Looser types also need a further 10-degree gap.
    /// </summary>
    private bool SetFreePositionForHole(Hole newHole, HolePositioningType currentPositioningType)
    {
        var holes = GetAllHoles();
        // The integer Random.Range excludes 71, so starts are 0..350 in steps of 5. Stepping by 5
        // with wrap visits all 72 multiples of 5 once before returning to the start.
        var startAngle = UnityEngine.Random.Range(0, 71) * 5;
        var angle = startAngle;
        bool isFree = true;
        do
        {
            foreach (var hole in holes)
            {
                if(currentPositioningType == HolePositioningType.SuperTight)
                {
                    if(RingObjectUtils.IsTouched(hole.AnglePosition, hole.BaseAngleSize, angle, newHole.BaseAngleSize))
                    {
                        isFree = false;
                        break;
                    }
                }
                else if(currentPositioningType == HolePositioningType.Tight)
                {
                    if(RingObjectUtils.IsTouchedSafe(hole.AnglePosition, hole.BaseAngleSize, hole.SafeZone, angle,
                                                                         newHole.BaseAngleSize, newHole.SafeZone))
                    {
                        isFree = false;
                        break;
                    }
                }
                else if(RingObjectUtils.AngleDistance(hole, angle) < hole.BaseAngleSize / 2f + newHole.BaseAngleSize / 2f + 
                                                                      hole.SafeZone + newHole.SafeZone + 10)
                {
                    isFree = false;
                    break;
                }
            }
            if(isFree)
            {
                newHole.SetPosition(angle);
                return true;
            }
            angle = (angle + 5) % 360;
            isFree = true;
        } while (angle != startAngle);

        Debug.Log("No free position for " + newHole.gameObject.name);
        return false;
    }
    /// <summary>
    /// Record marks start at 0 on the internal radius. LastResult marks start at the saved last
    /// angle and go on the internal radius when that angle is strictly between 90 and 270, else on
    /// the external one. The loop has no end check and steps until an angle is free.
    /// </summary>
    private void SetFreePositionForVisualMark(VisualMark newVisualMark)
    {
        var startRadius = RingRadiusType.Internal;
        var startAngle = 0f;
        if (newVisualMark.MarkType == VisualMarkType.Record)
        {
            startAngle = 0f;
            startRadius = RingRadiusType.Internal;
        }
        else
        {
            startAngle = 0f;
            if (LevelSettings.IsArcade)
                startAngle = PlayerData.ArcadeLastAngle;
            else if (LevelSettings.IsHell)
                startAngle = PlayerData.HellLastAngle;
            startRadius = startAngle > 90 && startAngle < 270 ? RingRadiusType.Internal : RingRadiusType.External;
        }
        // Queried on the chosen radius, so on the external side the previous ring's holes are
        // included.
        var radiusObjects = GetRingObjects<RingObject>(startRadius);
        var angle = startAngle;
        bool isFree = true;
        while (true)
        {
            foreach (var radiusObject in radiusObjects)
            {
                if (RingObjectUtils.IsTouched(radiusObject.AnglePosition, radiusObject.BaseAngleSize, angle, newVisualMark.BaseAngleSize))
                {
                    isFree = false;
                    break;
                }
            }
            if (isFree)
            {
                newVisualMark.SetPosition(angle);
                newVisualMark.SetRingRadius(startRadius);
                return;
            }
            // The angle is a float and keeps the start's offset, so a start of 93.5 steps to 98.5,
            // 103.5 and so on.
            angle = (angle + 5) % 360;
            isFree = true;
        }
    }

    /// <summary>
    /// A coin flip picks the internal or external radius before the search, and only that radius is
    /// tried. The method returns false once all 72 five-degree angles there collide, with safe
    /// zones counted on both sides.
    /// </summary>
    public bool SetFreePositionForItem(RingItem newItem)
    {
        var startAngle = UnityEngine.Random.Range(0, 71) * 5;
        var angle = startAngle;
        var isFree = true;
        RingRadiusType radius;
        if (UnityEngine.Random.value < 0.5f)
            radius = RingRadiusType.External;
        else radius = RingRadiusType.Internal;
        IEnumerable<RingObject> objectsOnRadius = GetRingObjects<RingObject>(radius);
        do
        {
            foreach (var ro in objectsOnRadius)
                if (RingObjectUtils.IsTouchedSafe(ro.AnglePosition, ro.BaseAngleSize, ro.SafeZone, angle,
                                                    newItem.BaseAngleSize, newItem.SafeZone))
                {
                    isFree = false;
                    break;
                }
            if (isFree)
            {
                newItem.SetPosition(angle);
                newItem.SetRingRadius(radius);
                return true;
            }
            angle = (angle + 5) % 360;
            isFree = true;
        } while (angle != startAngle);

        Debug.Log("No free position for " + newItem.gameObject.name);
        return false;
    }
    public bool SetFreePositionForStatic(RingObject newStaticRO)
    {
        // Covers static objects across all radii, including the previous ring's holes that are
        // static.
        IEnumerable<RingObject> staticROs = GetRingObjects().Where(ro => ro.IsStatic);
        var angle = UnityEngine.Random.Range(0, 71) * 5;
        var startAngle = angle;
        var isFree = true;
        do
        {
            // On the start ring, angles above 270 or below 90 are rejected, leaving 90..270
            // inclusive. For example, a start of 80 is skipped through 85 and first tested at 90.
            if (IndexFromStart == LevelSettings.StartRing)
            {
                if (angle > 270 || angle < 90)
                {
                    isFree = false;
                }
            }
            if (isFree)
            {
                foreach (var sro in staticROs)
                {
                    bool touched = false;
                    // Visual marks are tested without safe zones; every other static object is
                    // tested with them.
                    if (sro is VisualMark)
                        touched = RingObjectUtils.IsTouched(sro.AnglePosition, sro.BaseAngleSize, angle, newStaticRO.BaseAngleSize);
                    else
                        touched = RingObjectUtils.IsTouchedSafe(sro.AnglePosition, sro.BaseAngleSize, sro.SafeZone, angle, 
                                                        newStaticRO.BaseAngleSize, newStaticRO.SafeZone);
                    if (touched)
                    {
                        isFree = false;
                        break;
                    }
                }
            }
            if (isFree)
            {
                newStaticRO.SetPosition(angle);
                return true;
            }
            angle = (angle + 5) % 360;
            isFree = true;
        } while (angle != startAngle);

        Debug.Log("No free position for " + newStaticRO.gameObject.name);
        return false;
    }
    /// <summary>
    /// Searches only the object's own radius, in 1-degree steps from a random start of 0..358,
    /// since the integer max 359 is excluded. Overlap is tested without safe zones, and the loop
    /// has no end check.
    /// </summary>
    public void SetFreePositionForNonStatic(RingObject newNonStaticRO)
    {
        IEnumerable<RingObject> allROs;
        allROs = GetRingObjects<RingObject>(newNonStaticRO.RingRadiusType);
        var angle = UnityEngine.Random.Range(0, 359);
        bool isFree = true;
        while (true)
        {
            // On the start ring, an angle outside 90..270 is re-rolled instead of stepped, so
            // stepping past 270 also triggers a new random start.
            if (IndexFromStart == LevelSettings.StartRing)
            {
                if (angle > 270 || angle < 90)
                {
                    angle = UnityEngine.Random.Range(0, 359);
                    continue;
                }
            }
            foreach (var ro in allROs)
            {
                if (RingObjectUtils.IsTouched(ro.AnglePosition, ro.BaseAngleSize, angle, newNonStaticRO.BaseAngleSize))
                {
                    isFree = false;
                    break;
                }
            }
            if (isFree)
            {
                newNonStaticRO.SetPosition(angle);
                return;
            }
            angle = (angle + 1) % 360;
            isFree = true;
        }
    }
    #endregion

    #region Losing logic
    /// <summary>
    /// nextRing true looks back and returns true when the previous ring's holes are all closed and
    /// it still holds coins. nextRing false looks forward: this ring's holes are all closed and the
    /// next ring holds coins. With no neighbor in that direction the result is false.
    /// </summary>
    public bool CheckForUncollectedCoins(bool nextRing)
    {
        if (nextRing && PreviousRing != null)
            return PreviousRing.IsAllHolesClosed() && PreviousRing.CheckForUncollectedCoinsInternal();
        if (!nextRing && NextRing != null)
            return IsAllHolesClosed() && NextRing.CheckForUncollectedCoinsInternal();
        return false;
    }
    private bool CheckForUncollectedCoinsInternal()
    {
        // GetRingObjects also yields the previous ring's holes, but the Coin filter drops anything
        // that is not a Coin.
        var coins = GetRingObjects().OfType<Coin>();
        return coins.Count() > 0;
    }
    #endregion

    #region Magnetize
    /// <summary>
    /// Affects every T among this ring's objects and the previous ring's holes, as returned by
    /// GetRingObjects&lt;T&gt;.
    /// </summary>
    public void StartMagnetizing<T>() where T : RingItem
    {
        var items = GetRingObjects<T>();
        foreach (var item in items)
            item.StartMagnetizing();
    }
    #endregion
}
