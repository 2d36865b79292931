/*
 * Top-bar display of rank points, gold and gem. The Set methods write a value through the label's
 * UINumericChange when the label is active, or straight into the text when it is not. The Refresh
 * methods re-read the stored balance, show the signed change, play an effect and sound for gains,
 * and hide these after five seconds. Show toggles the three panels and re-syncs any label that was
 * hidden, and the enable flag decides whether tapping a balance opens the shop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIGoldGem : MonoBehaviour
{
    [SerializeField]
    private GameObject Rank;

    [SerializeField]
    private GameObject Gold;

    [SerializeField]
    private GameObject Gem;
    
    [SerializeField]
    private Text Text_Gem;

    [SerializeField]
    private Text Text_Gold;

    [SerializeField]
    private GameObject AddGold;

    [SerializeField]
    private Text Text_AddGold;

    [SerializeField]
    private GameObject Icon_Gold;

    [SerializeField]
    private GameObject AddGem;

    [SerializeField]
    private Text Text_AddGem;

    [SerializeField]
    private GameObject Icon_Gem;

    [SerializeField]
    private GameObject Get_GoldEffect;

    [SerializeField]
    private GameObject Get_GemEffect;

    [SerializeField]
    private AudioClip GetGoldSound;

    [SerializeField]
    private AudioClip GetGemSound;

    // 랭크포인트.
    [SerializeField]
    private Text Text_RankPoint;
    
    [SerializeField]
    private GameObject AddRankPoint;

    [SerializeField]
    private Text Text_AddRankPoint;

    [SerializeField]
    private GameObject Icon_RankPoint;

    [SerializeField]
    private GameObject Get_RankPointEffect;

    [SerializeField]
    private AudioClip GetRankPointSound;

    /// <summary>
    /// Set from outside through SetEnable; it only gates the shop-opening handlers.
    /// </summary>
    private bool enable = false;

    void Awake()
    {
        // Init.
        Text_Gem.text = 0.ToString();
        Text_Gold.text = 0.ToString();
        Text_RankPoint.text = 0.ToString();
    }
    
    void Start()
    {
    }

    void Update()
    {
        
    }

    public void FirstInit()
    {
    }

    /// <summary>
    /// Coroutines stop when the object is deactivated, so change labels and effects left showing
    /// from an unfinished timer are hidden here.
    /// </summary>
    void OnEnable()
    {
        Get_GoldEffect.SetActive( false );
        Get_GemEffect.SetActive( false );
        AddGold.SetActive( false );
        AddGem.SetActive( false );
        AddRankPoint.SetActive( false );
        Get_RankPointEffect.SetActive( false );
    }

    /// <summary>
    /// Writes the stored balances so the labels hold current values when shown again; this is
    /// skipped when CheckInstance reports no data manager.
    /// </summary>
    void OnDisable()
    {
        if( Immortal< UserDataManager >.CheckInstance() )
        {
            SetGold( Immortal< UserDataManager >.instance.GetGold() );
            SetGem( Immortal< UserDataManager >.instance.GetGem() );
        }
    }

    public void SetEnable( bool isEnable )
    {
        enable = isEnable;
    }

    public bool GetEnable()
    {
        return enable;
    }

    public void Show( bool rank, bool gold, bool gem )
    {
        Rank.SetActive( rank );
        Gold.SetActive( gold );
        Gem.SetActive( gem );

        // A panel that was just hidden gets its label written straight from stored data, because
        // the label is no longer active.
        if( gold == false )
        {
            SetGold( Immortal< UserDataManager >.instance.GetGold() );
        }

        if( gem == false )
        {
            SetGem( Immortal< UserDataManager >.instance.GetGem() );
        }
    }

    /// <summary>
    /// idx 0 is rank, 1 is gold and 2 is gem; any other value returns false.
    /// </summary>
    public bool GetShowState( int idx )
    {
        if( idx == 0 )
        {
            return Rank.activeSelf;
        }
        else if( idx == 1 )
        {
            return Gold.activeSelf;
        }
        else if( idx == 2 )
        {
            return Gem.activeSelf;
        }

        return false;
    }

    /// <summary>
    /// An active label must carry a UINumericChange component; an inactive one gets the number
    /// written directly.
    /// </summary>
    public void SetGem( int amount )
    {
        if( Text_Gem.gameObject.activeInHierarchy == true )
        {
            Text_Gem.GetComponent< UINumericChange >().SetNumber( amount );
        }
        else
        {
            Text_Gem.text = amount.ToString();
        }
    }

    public void SetGold( int amount )
    {
        if( Text_Gold.gameObject.activeInHierarchy == true )
        {
            Text_Gold.GetComponent< UINumericChange >().SetNumber( amount );
        }
        else
        {
            Text_Gold.text = amount.ToString();
        }
    }

    /// <summary>
    /// The shown total comes from UserDataManager, so the balance must already be updated;
    /// addAmount only drives the change label. For example -300 shows "-300" with no effect, while
    /// 300 shows "+300" with effect and sound, and zero counts as a gain.
    /// </summary>
    public void RefreshGold( int addAmount )
    {
        SetGold( Immortal< UserDataManager >.instance.GetGold() );

        AddGold.SetActive( true );
        if( addAmount < 0 )
        {
            Text_AddGold.text = addAmount.ToString();
        }
        else
        {
            Text_AddGold.text = "+" +addAmount.ToString();
            Get_GoldEffect.SetActive( true );
            Get_GoldEffect.GetComponent< ParticleSystem >().Play();

            GetComponent< AudioSource >().PlayOneShot( GetGoldSound );
        }

        // Coroutines cannot start on an inactive object; in that case the label stays up until
        // OnEnable hides it.
        if( gameObject.activeInHierarchy )
        {
            StartCoroutine( WaitDisableEffect( AddGold, Get_GoldEffect ) );
        }
    }

    public void RefreshGem( int addAmount )
    {
        SetGem( Immortal< UserDataManager >.instance.GetGem() );

        AddGem.SetActive( true );
        if( addAmount < 0 )
        {
            Text_AddGem.text = addAmount.ToString();
        }
        else
        {
            Text_AddGem.text = "+" +addAmount.ToString();
            Get_GemEffect.SetActive( true );
            Get_GemEffect.GetComponent< ParticleSystem >().Play();

            GetComponent< AudioSource >().PlayOneShot( GetGemSound );
        }

        if( gameObject.activeInHierarchy )
        {
            StartCoroutine( WaitDisableEffect( AddGem, Get_GemEffect ) );
        }
    }

    /// <summary>
    /// Hides the label and effect after five seconds; a second refresh within that time starts
    /// another timer, and whichever timer ends first hides both.
    /// </summary>
    private IEnumerator WaitDisableEffect( GameObject popup, GameObject effect )
    {
        yield return new WaitForSeconds( 5.0f );
        popup.SetActive( false );
        effect.SetActive( false );
    }

    public void OnOpenGoldPopup()
    {
        if( enable )
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop( (int)ItemPriceType.gold );
        }
    }

    public void OnOpenGemPopup()
    {
        if( enable )
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop( (int)ItemPriceType.gem );
        }
    }

    public GameObject GetIconGold()
    {
        return Icon_Gold;
    }

    public GameObject GetIconGem()
    {
        return Icon_Gem;
    }

    public void SetRankPoint( int amount )
    {
        if( Text_RankPoint.gameObject.activeInHierarchy == true )
        {
            Text_RankPoint.GetComponent< UINumericChange >().SetNumber( amount );
        }
        else
        {
            Text_RankPoint.text = amount.ToString();
        }
    }

    /// <summary>
    /// Same pattern as gold, but the total is read from RankDataManager's score.
    /// </summary>
    public void RefreshRankPoint( int addAmount )
    {
        SetRankPoint( MonoBehaviourSingleton< RankDataManager >.instance.GetMyScore );

        AddRankPoint.SetActive( true );
        if( addAmount < 0 )
        {
            Text_AddRankPoint.text = addAmount.ToString();
        }
        else
        {
            Text_AddRankPoint.text = "+" + addAmount.ToString();
            Get_RankPointEffect.SetActive( true );
            Get_RankPointEffect.GetComponent< ParticleSystem >().Play();

            GetComponent< AudioSource >().PlayOneShot( GetRankPointSound );
        }

        if( gameObject.activeInHierarchy )
        {
            StartCoroutine( WaitDisableEffect( AddRankPoint, Get_RankPointEffect ) );
        }
    }

    public GameObject GetIconRankPoint()
    {
        return Icon_RankPoint;
    }
}
