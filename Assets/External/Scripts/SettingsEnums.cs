// The types of GUISettings's inspector fields
public enum SET_TYPE { }
/// <summary>
/// None of these enums has members, so their fields only hold 0.
/// </summary>
public enum PLAYER_RACK_COUNT { }
public enum PLAYERS_TURN_ORDER { }
public enum TOTAL_PLAYERS { }
public enum TILE_MATERIAL { }
