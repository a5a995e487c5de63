/// <summary>
/// Shows dialog choices along the bottom of the screen with immediate-mode GUI and reports which
/// one is tapped. Lines are collected with BeginAddingLines and AddLine. The next OnGUI lays them
/// out bottom-up once, recording each line's top and height, and TraceLine uses these to map a
/// pointer to a line index for the hover highlight and for taps. A tap on a line passes its index
/// to the scene and hides the dialog.
/// </summary>
public class Dialog : UIControl {
    /// <summary>
    /// One choice with its measured layout in GUI pixels; top is the y of its upper edge, measured
    /// from the top of the screen.
    /// </summary>
    public struct Line {
        public string text;
        public float width;
        public float height;
        public float top;
    }
    /// <summary>
    /// Margins and spacing are multiples of one empty-line height measured in OnGUI.
    /// </summary>
    private const float leftOffsetInLines = 1.0f;
    private const float bottomOffsetInLines = 1.0f;
    private const float addLineOffsetInLines = 0.2f;
    private const int fontSize = 20;

    public UnityEngine.Sprite sprite;

    private System.Collections.Generic.List<Line> lines;

    private UnityEngine.Color textColor = UnityEngine.Color.white;
    private UnityEngine.Color textColorUnderCursor = new UnityEngine.Color(1.0f, 1.0f, 0.5f);

    private float lineHeight;
    private float lineLeft;
    private float lineWidth;
    /// <summary>
    /// Set when the lines change, so the next OnGUI recomputes the layout once.
    /// </summary>
    private bool formatLines;
    /// <summary>
    /// Index of the line under the pointer, or -1 for none; that line is drawn highlighted.
    /// </summary>
    private int selectedLine = -1;

    public void BeginAddingLines() {
        lines = null;
        lines = new System.Collections.Generic.List<Line>();
        formatLines = true;
        selectedLine = -1;
    }

    public void AddLine(int textId) {
        Line line;
        line = new Line();
        // Each choice is shown with a leading dash before its localized text.
        line.text = "— " + Main.strings.GetString(textId);
        lines.Add(line);
    }

    public int TraceLine(UnityEngine.Vector2 pointerPosition) {
        // The pointer arrives in world space. It is converted to screen pixels, then y is flipped
        // to match GUI coordinates, whose origin is top-left.
        UnityEngine.Vector3 vectorSelectedLine = UnityEngine.Camera.main.WorldToScreenPoint(
            new UnityEngine.Vector3(pointerPosition.x, pointerPosition.y, 0.0f)
        );
        vectorSelectedLine.y = UnityEngine.Screen.height - vectorSelectedLine.y;
        if(null == lines) {
            return(-1);
        }
        // Each line owns the band from its own top to the next line's top, and the lowest line
        // owns everything below it. Example with tops 100, 150 and 200: y 170 gives 1, y 500 gives
        // 2, and y 50 gives -1.
        for(int a = lines.Count - 1; a >= 0; a--) {
            if(vectorSelectedLine.y >= lines[a].top) {
                if((a + 1) < lines.Count) {
                    if(vectorSelectedLine.y < lines[a + 1].top) {
                        return(a);
                    } else {
                        continue;
                    }
                }
                return(a);
            } else {
                continue;
            }
        }
        return(-1);
    }

    public override bool OnTapHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition) {
        selectedLine = TraceLine(pointerPosition);
        // A tap outside every line, or with no scene loaded, leaves the dialog open.
        if(selectedLine >= 0 && null != Main.scene) {
            Main.scene.OnUserClicksDialog(selectedLine);
            Show(false);
        }
        return(true);
    }
    public override bool OnMouseMoveHandler(UIControl reciever, string path, UnityEngine.Vector2 pointerPosition) {
        selectedLine = TraceLine(pointerPosition);
        return(true);
    }

    private UnityEngine.GUIStyle SelectStyle() {
        // Layout and drawing both use this style setup, so the measured sizes match what is drawn.
        UnityEngine.GUIStyle style = UnityEngine.GUI.skin.GetStyle("Label");
        style.alignment = UnityEngine.TextAnchor.MiddleLeft;
        style.font = Main.ui.GetFont();
        style.fontSize = Main.ui.FindFontSize(fontSize);
        style.wordWrap = true;
        return(style);
    }

    public override void Show(bool show, bool attenuate = true) {
        base.Show(show, attenuate);
        // Subtitle alignment follows whether the dialog is visible.
        Main.subtitles.SetAlign(GetVisible());
    }

    public void OnGUI() {
        // Draws a warning instead of choices when no lines were added.
        if(null == lines || lines.Count <= 0) {
            UnityEngine.GUIStyle style = UnityEngine.GUI.skin.GetStyle("Label");
            style.alignment = UnityEngine.TextAnchor.UpperLeft;
            style.fontSize = Main.ui.FindFontSize(fontSize);
            style.wordWrap = false;
            style.normal.textColor = UnityEngine.Color.yellow;
            style.font = Main.ui.GetFont();
            UnityEngine.Rect rect = new UnityEngine.Rect(0.0f, 0.0f, 999.0f, 999.0f);
            UnityEngine.GUI.Label(rect, "Warning: no lines assigned to dialog");
            return;
        }

        if(formatLines) {
            formatLines = false;
            UnityEngine.GUIStyle style = SelectStyle();

            // The height of an empty string gives one line height, the unit for the margin and
            // spacing constants.
            lineHeight = style.CalcHeight(new UnityEngine.GUIContent(string.Empty), 0.0f);
            lineLeft = lineHeight * leftOffsetInLines;
            lineWidth = (float)UnityEngine.Screen.width - lineLeft * 2.0f;

            // Lines stack upward from one line height above the bottom, and each top is the
            // running offset minus the line's height plus 0.2 line heights. Example: on a screen
            // 600 high with a line height of 20, a 20-high last line gets top 600 - 20 - 24 = 556.
            float lineOffsetTop = (float)UnityEngine.Screen.height - lineHeight * bottomOffsetInLines;

            for(int a = lines.Count - 1; a >= 0; a--) {
                Line line = lines[a];
                line.width = style.CalcSize(new UnityEngine.GUIContent(lines[a].text)).x;
                line.height = style.CalcHeight(new UnityEngine.GUIContent(lines[a].text), lineWidth);
                lineOffsetTop -= (line.height + lineHeight * addLineOffsetInLines);
                line.top = lineOffsetTop;
                lines[a] = line;
            }
        }

        // Alpha comes from attenuation, so backgrounds and text fade in and out with the control.
        UnityEngine.Color localTintColor = UnityEngine.Color.white;
        localTintColor.a = attenuation;
        UnityEngine.GUI.color = localTintColor;

        for(int a = lines.Count - 1; a >= 0; a--) {
            // The background box starts one line height above the text's top and is three heights
            // tall. It is then widened by half its height on each side and kept at least two
            // heights wide. Example: top 556 and height 20 give y 536, height 60, and x 30 left of
            // lineLeft.
            UnityEngine.Rect bgRect = new UnityEngine.Rect(
                lineLeft,
                lines[a].top - lines[a].height,
                lines[a].width,
                lines[a].height + lines[a].height * 2.0f
            );
            bgRect.x -= bgRect.height * 0.5f;
            bgRect.width += bgRect.height;
            bgRect.width = UnityEngine.Mathf.Max(bgRect.width, bgRect.height * 2.0f);

            // The box is split into square end caps and a stretched middle, and the sprite's UV
            // rect is split the same way using its UV height as the cap width, so the ends keep
            // their shape at any width.
            UnityEngine.Rect leftBgRect = new UnityEngine.Rect(
                bgRect.x,
                bgRect.y,
                bgRect.height,
                bgRect.height
            );
            UnityEngine.Rect rightBgRect = new UnityEngine.Rect(
                bgRect.x + bgRect.width - bgRect.height,
                bgRect.y,
                bgRect.height,
                bgRect.height
            );
            UnityEngine.Rect midBgRect = new UnityEngine.Rect(
                bgRect.x + bgRect.height,
                bgRect.y,
                bgRect.width - bgRect.height * 2.0f,
                bgRect.height
            );

            UnityEngine.Rect sourceUV = Utils.GetSpriteUV(sprite);

            UnityEngine.Rect leftBgRectUV = new UnityEngine.Rect(
                sourceUV.x,
                sourceUV.y,
                sourceUV.height,
                sourceUV.height
            );
            UnityEngine.Rect rightBgRectUV = new UnityEngine.Rect(
                sourceUV.x + sourceUV.width - sourceUV.height,
                sourceUV.y,
                sourceUV.height,
                sourceUV.height
            );
            UnityEngine.Rect midBgRectUV = new UnityEngine.Rect(
                sourceUV.x + sourceUV.height,
                sourceUV.y,
                sourceUV.width - sourceUV.height * 2.0f,
                sourceUV.height
            );

            UnityEngine.GUI.DrawTextureWithTexCoords(leftBgRect, sprite.texture, leftBgRectUV);
            UnityEngine.GUI.DrawTextureWithTexCoords(rightBgRect, sprite.texture, rightBgRectUV);
            UnityEngine.GUI.DrawTextureWithTexCoords(midBgRect, sprite.texture, midBgRectUV);
        }

        // Text is drawn in a separate pass after all backgrounds, so no box covers another line's
        // text.
        for(int a = lines.Count - 1; a >= 0; a--) {
            UnityEngine.GUIStyle style = SelectStyle();
            localTintColor = textColor;
            if(selectedLine == a) {
                localTintColor = textColorUnderCursor;
            }
            style.normal.textColor = localTintColor;
            UnityEngine.Rect rect = new UnityEngine.Rect(
                lineLeft,
                lines[a].top,
                lineWidth,
                lines[a].height
            );
            UnityEngine.GUI.Label(rect, lines[a].text);
        }

        // Restores the global GUI tint so that other GUI drawing is not faded.
        UnityEngine.GUI.color = UnityEngine.Color.white;
    }
}
