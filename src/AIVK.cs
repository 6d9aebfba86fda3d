/// <summary>
/// The auto-play's virtual keys: a key going down or up, as bits.
/// </summary>
public enum AIVK
{
	AI_VK_NONE = 0,
	AI_VK_LEFT_DOWN = 1 << 0,
	AI_VK_LEFT_UP = 1 << 1,
	AI_VK_RIGHT_DOWN = 1 << 2,
	AI_VK_RIGHT_UP = 1 << 3,
	AI_VK_FIRE_DOWN = 1 << 4,
	AI_VK_FIRE_UP = 1 << 5,
	AI_VK_KICK_DOWN = 1 << 6,
	AI_VK_KICK_UP = 1 << 7,
	AI_VK_RELOAD_DOWN = 1 << 8,
	AI_VK_RELOAD_UP = 1 << 9,
	AI_VK_SWAP_DOWN = 1 << 10,
	AI_VK_SWAP_UP = 1 << 11,
	AI_VK_THROW_DOWN = 1 << 12,
	AI_VK_THROW_UP = 1 << 13
}
