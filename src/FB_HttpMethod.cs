/// <summary>
/// HTTP method for requests: GET is zero, POST is one and DELETE is two.
/// </summary>
public enum FB_HttpMethod {
	GET,
	POST,
	DELETE
}
