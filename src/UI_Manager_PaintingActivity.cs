/*
 * Holds references for the painting activity's interface, grouped by role: collider objects,
 * highlight objects, button components, current-tool objects and two confirmation popups. Every
 * group uses the same naming scheme: palette slots 01 to 08, brush, line, shape and eraser tool
 * variants, and brush sizes from 64 down to 12. The public click handlers each print a fixed
 * console message and change no state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Vectrosity;

public class UI_Manager_PaintingActivity : MonoBehaviour {

    #region Collider GameObjects

    /// <summary>
    /// Fields with Current in the name form a separate set from the plain fields of the same tool,
    /// one field per variant in each of the brush, line and shape groups. Being public, all of them
    /// are serialized by Unity and assigned in the Inspector.
    /// </summary>
    public GameObject col_colorWheelButton;
    public GameObject col_colorWheelDraggable;
    public GameObject col_activePalette01;
    public GameObject col_activePalette02;
    public GameObject col_activePalette03;
    public GameObject col_activePalette04;
    public GameObject col_activePalette05;
    public GameObject col_activePalette06;
    public GameObject col_activePalette07;
    public GameObject col_activePalette08;
    public GameObject col_brushToolCurrent_brush;
    public GameObject col_brushToolCurrent_paint;
    public GameObject col_brushToolCurrent_spray;
    public GameObject col_brushTool_brush;
    public GameObject col_brushTool_paint;
    public GameObject col_brushTool_spray;
    public GameObject col_lineToolCurrent_standard;
    public GameObject col_lineToolCurrent_dotted;
    public GameObject col_lineToolCurrent_dashed;
    public GameObject col_lineTool_standard;
    public GameObject col_lineTool_dotted;
    public GameObject col_lineTool_dashed;
    public GameObject col_shapeToolCurrent_triangle;
    public GameObject col_shapeToolCurrent_square;
    public GameObject col_shapeToolCurrent_circle;
    public GameObject col_shapeTool_triangle;
    public GameObject col_shapeTool_square;
    public GameObject col_shapeTool_circle;
    /// <summary>
    /// The sizes are listed in descending order, and the same nine sizes recur in the highlight and
    /// button groups.
    /// </summary>
    public GameObject col_brushSize_64;
    public GameObject col_brushSize_56;
    public GameObject col_brushSize_48;
    public GameObject col_brushSize_40;
    public GameObject col_brushSize_32;
    public GameObject col_brushSize_28;
    public GameObject col_brushSize_24;
    public GameObject col_brushSize_16;
    public GameObject col_brushSize_12;

    #endregion

    #region Highlight GameObjects

    /// <summary>
    /// The highlight set mirrors the collider set and adds four eraser entries, which have no
    /// matching collider field.
    /// </summary>
    public GameObject hi_activePalette01;
    public GameObject hi_activePalette02;
    public GameObject hi_activePalette03;
    public GameObject hi_activePalette04;
    public GameObject hi_activePalette05;
    public GameObject hi_activePalette06;
    public GameObject hi_activePalette07;
    public GameObject hi_activePalette08;
    public GameObject hi_brushTool_brush;
    public GameObject hi_brushTool_paint;
    public GameObject hi_brushTool_spray;
    public GameObject hi_lineTool_standard;
    public GameObject hi_lineTool_dotted;
    public GameObject hi_lineTool_dashed;
    public GameObject hi_shapeTool_triangle;
    public GameObject hi_shapeTool_square;
    public GameObject hi_shapeTool_circle;
    public GameObject hi_eraserTool_standard;
    public GameObject hi_eraserTool_paw;
    public GameObject hi_eraserTool_star;
    public GameObject hi_eraserTool_heart;
    public GameObject hi_brushSize_64;
    public GameObject hi_brushSize_56;
    public GameObject hi_brushSize_48;
    public GameObject hi_brushSize_40;
    public GameObject hi_brushSize_32;
    public GameObject hi_brushSize_28;
    public GameObject hi_brushSize_24;
    public GameObject hi_brushSize_16;
    public GameObject hi_brushSize_12;

    #endregion

    #region Button Scripts

    /// <summary>
    /// The first five buttons are single actions that line up with the five click handlers below.
    /// The rest repeat the palette, tool and size sets.
    /// </summary>
    public UIButton btn_colorWheelButton;
    public UIButton btn_exitButton;
    public UIButton btn_undoButton;
    public UIButton btn_saveButton;
    public UIButton btn_recycleButton;
    public UIButton btn_activePalette01;
    public UIButton btn_activePalette02;
    public UIButton btn_activePalette03;
    public UIButton btn_activePalette04;
    public UIButton btn_activePalette05;
    public UIButton btn_activePalette06;
    public UIButton btn_activePalette07;
    public UIButton btn_activePalette08;
    public UIButton btn_brushTool_brush;
    public UIButton btn_brushTool_paint;
    public UIButton btn_brushTool_spray;
    public UIButton btn_lineTool_standard;
    public UIButton btn_lineTool_dotted;
    public UIButton btn_lineTool_dashed;
    public UIButton btn_shapeTool_triangle;
    public UIButton btn_shapeTool_square;
    public UIButton btn_shapeTool_circle;
    public UIButton btn_eraserTool_standard;
    public UIButton btn_eraserTool_paw;
    public UIButton btn_eraserTool_star;
    public UIButton btn_eraserTool_heart;
    public UIButton btn_brushSize_64;
    public UIButton btn_brushSize_56;
    public UIButton btn_brushSize_48;
    public UIButton btn_brushSize_40;
    public UIButton btn_brushSize_32;
    public UIButton btn_brushSize_28;
    public UIButton btn_brushSize_24;
    public UIButton btn_brushSize_16;
    public UIButton btn_brushSize_12;

    /// <summary>
    /// There is one shelf button for each tool family: brush, line, shape and eraser.
    /// </summary>
    public UIButton btn_shelf_brushTool;
    public UIButton btn_shelf_lineTool;
    public UIButton btn_shelf_shapeTool;
    public UIButton btn_shelf_eraserTool;

    #endregion

    #region Object References

    /// <summary>
    /// There is one object per tool variant, including the four erasers, each named as the
    /// currently shown tool of its family.
    /// </summary>
    public GameObject obj_brushToolCurrent_brush;
    public GameObject obj_brushToolCurrent_paint;
    public GameObject obj_brushToolCurrent_spray;
    public GameObject obj_lineToolCurrent_standard;
    public GameObject obj_lineToolCurrent_dotted;
    public GameObject obj_lineToolCurrent_dashed;
    public GameObject obj_shapeToolCurrent_triangle;
    public GameObject obj_shapeToolCurrent_square;
    public GameObject obj_shapeToolCurrent_circle;
    public GameObject obj_eraserToolCurrent_standard;
    public GameObject obj_eraserToolCurrent_paw;
    public GameObject obj_eraserToolCurrent_star;
    public GameObject obj_eraserToolCurrent_heart;

    #endregion

    #region Confirmation Popup Holders

    /// <summary>
    /// Each popup pairs a root object with yes and no buttons and three labels, one for the message
    /// and one for each button caption. The clear popup below repeats this layout.
    /// </summary>
    public GameObject obj_quitConfirmationPopup;

    public UIButton btn_quitConfirmationYes;
    public UIButton btn_quitConfirmationNo;

    public UILabel txt_quitConfirmationMessage;
    public UILabel txt_quitConfirmationYes;
    public UILabel txt_quitConfirmationNo;

    public GameObject obj_clearConfirmationPopup;

    public UIButton btn_clearConfirmationYes;
    public UIButton btn_clearConfirmationNo;

    public UILabel txt_clearConfirmationMessage;
    public UILabel txt_clearConfirmationYes;
    public UILabel txt_clearConfirmationNo;

    #endregion

    void Start () {

    }

    /// <summary>
    /// The method is public and takes no parameters, so NGUI can target it from a button's click
    /// list in the Inspector. It only prints to the console through MonoBehaviour.print.
    /// </summary>
    public void TestButton()
    {
        print("TestButtonWorks!!!!");
    }

    /// <summary>
    /// Each handler below only prints its own fixed message and changes no field or object.
    /// </summary>
    public void BTN_colorPicker_Clicked()
    {
        print("colorPicker clicked~!");
    }
    public void BTN_undo_Clicked()
    {
        print("undo clicked~!");
    }
    public void BTN_save_Clicked()
    {
        print("save clicked~!");
    }
    public void BTN_recycle_Clicked()
    {
        print("recycle clicked~!");
    }
    public void BTN_exit_Clicked()
    {
        print("exit clicked~!");
    }

    // Update is called once per frame
    void Update () {

    }
}
