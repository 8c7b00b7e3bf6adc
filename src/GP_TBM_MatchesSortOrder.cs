/// <summary>
/// Match list sort order: most recent first is zero, social aggregation is one.
/// </summary>
public enum GP_TBM_MatchesSortOrder {
	SORT_ORDER_MOST_RECENT_FIRST,
    SORT_ORDER_SOCIAL_AGGREGATION
}
