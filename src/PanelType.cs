
/// <summary>
/// The menu panel to open: the main one, one for each stage (1-5), then level select.
/// </summary>
public enum PanelType {
	PANEL_MAIN,
	PANEL_STAGE_1,
	PANEL_STAGE_2,
	PANEL_STAGE_3,
	PANEL_STAGE_4,
	PANEL_STAGE_5,
	PANEL_LEVEL_SELECT
}
