/// <summary>
/// Quest sort order: recently updated first is zero, ending soon first is one.
/// </summary>
public enum GP_QuestSortOrder {
	SORT_ORDER_RECENTLY_UPDATED_FIRST,
	SORT_ORDER_ENDING_SOON_FIRST
}
