/// <summary>
/// Instagram post outcomes; RESULT_OK is zero and INTERNAL_EXCEPTION is four.
/// </summary>
public enum InstagramPostResult {
	
		RESULT_OK, 
		NO_APPLICATION_INSTALLED, 
		USER_CANCELLED, 
		SYSTEM_VERSION_ERROR, 
		INTERNAL_EXCEPTION
}
