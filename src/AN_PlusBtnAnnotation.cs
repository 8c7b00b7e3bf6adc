/// <summary>
/// Annotation style for a plus button; ANNOTATION_NONE is zero and the default value.
/// </summary>
public enum AN_PlusBtnAnnotation{
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}
