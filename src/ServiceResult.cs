/// <summary>
/// Carries one service outcome: a success flag, a description text and an untyped context payload.
/// </summary>
public class ServiceResult
{
  public bool Success{get;set;}
  public string Describe{get;set;}
  public object Context{get;set;}
  public string ToString()
  {
  	return string.Format("Success:{0}, Describe:{1}, Context:{2}", Success ? "true" : "false", Describe, Context);
  }
}
