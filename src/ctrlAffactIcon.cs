/*
 * Builds a skill or buff icon with a turn counter badge entirely from code. The first set of
 * SkillIconType, BuffIconType or TurnCount creates its NGUI sprite, plus a label for turns, under
 * parentUI, using the shared icons atlas. Sizes and SpriteDepth are read at creation, so they
 * belong before those sets; later IconWidth and IconHeight changes resize only the skill and buff
 * sprites, and ColorAttibute tints only an existing turn label.
 */
using UnityEngine;

public class ctrlAffactIcon : sslControlUnit
{
    /// <summary>
    /// Parent for the created widgets; falls back to this GameObject the first time a widget is
    /// made.
    /// </summary>
    GameObject parentUI;

    UISprite IconSkill;
    UISprite IconBuff;

    UISprite IconTurnBack;
    UILabel IconTurnNum;

    public int SkillID;

    string _IconTypeSkill;
    string _IconTypeBuff;
    int _ColorAttibute;
    int _TurnCount;
    /// <summary>
    /// Skill and buff sprites use this depth, the turn badge one more and its number two more; it
    /// is read only when each widget is created.
    /// </summary>
    public int SpriteDepth = 1;

    /// <summary>
    /// Default icon size of 80 by 80; the turn badge is half of it.
    /// </summary>
    int _Width = 80;
    int _Height = 80;

    public int TurnCount
    {
        set
        {
            _TurnCount = value;

            // The badge and its label are built on the first set, so IconWidth, IconHeight and
            // SpriteDepth must be set before then to affect them.
            if (IconTurnBack == null)
            {

                if (parentUI == null)
                    parentUI = this.gameObject;

                IconTurnBack = NGUITools.AddWidget<UISprite>(this.parentUI);
                if (IconTurnBack != null)
                {
                    IconTurnBack.pivot = UIWidget.Pivot.Center;

                    IconTurnBack.width = _Width / 2;
                    IconTurnBack.height = _Height / 2;
                    IconTurnBack.depth = SpriteDepth + 1;

                    // With the 80 default, a 40 by 40 centered badge sits at (80, -80), the
                    // bottom-right corner of the top-left pivoted icon at the origin.
                    IconTurnBack.transform.localPosition = new Vector3(_Width, -(_Height), 0);

                    IconTurnBack.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
                    IconTurnBack.spriteName = "SkillTurn_Circle";

                    IconTurnNum = NGUITools.AddWidget<UILabel>(IconTurnBack.gameObject);
                    if (IconTurnNum != null)
                    {
                        // Font, size, text and layout are applied only when the font is found.
                        Font font = sslProcess.I.Resources.GetResFont("MALGUNBD");

                        if (font != null)
                        {
                            IconTurnNum.ambigiousFont = font;

                            IconTurnNum.fontSize = 20;
                            IconTurnNum.fontStyle = FontStyle.Normal;

                            IconTurnNum.text = TurnCount.ToString();

                            IconTurnNum.pivot = UIWidget.Pivot.Center;
                            IconTurnNum.width = _Width / 2;
                            IconTurnNum.height = _Height / 2;

                            IconTurnNum.overflowMethod = UILabel.Overflow.ClampContent;
                            IconTurnNum.depth = SpriteDepth + 2;
                        }
                    }
                }
            }

            // Zero hides the badge; any other value, negative included, shows it with the number.
            if (TurnCount == 0)
            {
                IconTurnBack.gameObject.SetActive(false);
            }
            else
            {
                IconTurnBack.gameObject.SetActive(true);
                IconTurnNum.text = _TurnCount.ToString();
            }
        }

        get
        {
            return _TurnCount;
        }
    }

    /// <summary>
    /// Resizes existing skill and buff sprites, but not the turn badge, which keeps the size from
    /// its creation.
    /// </summary>
    public int IconWidth
    {
        set
        {
            _Width = value;
            if (IconSkill != null)
            {
                IconSkill.width = _Width;
            }
            if (IconBuff != null)
            {
                IconBuff.width = _Width;
            }

        }
        get
        {
            return _Width;
        }
    }

    public int IconHeight
    {
        set
        {
            _Height = value;
            if (IconSkill != null)
            {
                IconSkill.height = _Height;
            }
            if (IconBuff != null)
            {
                IconBuff.height = _Height;
            }

        }
        get
        {
            return _Height;
        }
    }

    public int ColorAttibute
    {
        set
        {
            _ColorAttibute = value;

            Color bgColor = Color.white;

            // 1 green, 2 red, 3 yellow, 4 cyan, 5 magenta; any other value gives white.
            switch (_ColorAttibute)
            {
                case 1:
                    bgColor = Color.green;
                    break;
                case 2:
                    bgColor = Color.red;
                    break;
                case 3:
                    bgColor = Color.yellow;
                    break;
                case 4:
                    bgColor = new Color(0, 1, 1);
                    break;
                case 5:
                    bgColor = new Color(1, 0, 1);
                    break;

            }

            // Only the turn number is tinted, and only once it exists, so set TurnCount first; the
            // stored value is not applied later.
            if (IconTurnNum != null)
            {
                IconTurnNum.color = bgColor;
            }

        }

        get
        {
            return _ColorAttibute;
        }
    }

    public string SkillIconType
    {
        set
        {
            _IconTypeSkill = value;

            // Created on the first assignment even when the value is empty, so later sets only
            // change the sprite name or visibility.
            if (this.IconSkill == null)
            {

                if (parentUI == null)
                    parentUI = this.gameObject;

                IconSkill = NGUITools.AddWidget<UISprite>(this.parentUI);
                if (IconSkill != null)
                {
                    IconSkill.pivot = UIWidget.Pivot.TopLeft;
                    IconSkill.width = _Width;
                    IconSkill.height = _Height;
                    IconSkill.depth = SpriteDepth;
                    IconSkill.transform.localPosition = Vector3.zero;
                    IconSkill.atlas = (UIAtlas)sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
                    
                }
            }

            // An empty or null name hides the skill sprite instead of clearing it.
            if (string.IsNullOrEmpty(_IconTypeSkill))
            {
                this.IconSkill.gameObject.SetActive(false);
            }
            else
            {
                this.IconSkill.gameObject.SetActive(true);
                this.IconSkill.spriteName = _IconTypeSkill;
            }
        }

        get
        {
            return _IconTypeSkill;
        }
    }

    /// <summary>
    /// Same lazy creation and show or hide rule as SkillIconType, on a separate sprite at the same
    /// position and depth.
    /// </summary>
    public string BuffIconType
    {
        set
        {
            _IconTypeBuff = value;

            if (this.IconBuff == null)
            {

                if (parentUI == null)
                    parentUI = this.gameObject;

                IconBuff = NGUITools.AddWidget<UISprite>(this.parentUI);
                if (IconBuff != null)
                {
                    IconBuff.pivot = UIWidget.Pivot.TopLeft;
                    IconBuff.width = _Width;
                    IconBuff.height = _Height;
                    IconBuff.depth = SpriteDepth;
                    IconBuff.transform.localPosition = Vector3.zero;
                    IconBuff.atlas = (UIAtlas)sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS);

                }
            }

            if (string.IsNullOrEmpty(_IconTypeBuff))
            {
                this.IconBuff.gameObject.SetActive(false);
            }
            else
            {
                this.IconBuff.gameObject.SetActive(true);
                this.IconBuff.spriteName = _IconTypeBuff;
            }
        }

        get
        {
            return _IconTypeBuff;
        }
    }

}
