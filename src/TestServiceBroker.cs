/*
 * Draws a column of IMGUI buttons, and each button runs one test against the game's web services
 * and logs every reply with Debug.Log. Apart from the global data fetch, each test is a chain of
 * nested callbacks: signup, then login with the same name and password, then score submissions
 * using the login token, then at most one statistics fetch. Each step starts only inside the
 * previous step's callback, so the requests run strictly one after another. Each test builds its
 * own service objects and user name, so the tests do not depend on one another and can be clicked
 * in any order or more than once.
 */
using UnityEngine;

public class TestServiceBroker : MonoBehaviour {

	private static System.Action<ServiceResult> bp;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// OnGUI can run several times per frame, but GUI.Button returns true only on the event in
	/// which the click happens, so each click starts its test once. The buttons are stacked 35
	/// pixels apart, starting at y = 10.
	/// </summary>
	void OnGUI(){
		if (GUI.Button(new Rect(10, 10, 250, 30), "Test Fetch Global Data (see Debug.Log)")) {
			TestFetchGlobalData();
		}

		if (GUI.Button(new Rect(10, 45, 250, 30), "Test Signup & Login (see Debug.Log)")) {
			TestSignup();
		}

		if (GUI.Button(new Rect(10, 80, 350, 30), "Test Signup & Login & Submit score (see Debug.Log)")) {
			TestSubmitScore();
		}

		if (GUI.Button(new Rect(10, 115, 350, 30), "Test Signup & Login & Fetch Datum(see Debug.Log)")) {
			TestFetchStatData_Datum();
		}

		if (GUI.Button(new Rect(10, 150, 350, 30), "Test Signup & Login & Fetch Daily Data(see Debug.Log)")) {
			TestFetchStatData_Daily();
		}

		if (GUI.Button(new Rect(10, 185, 350, 30), "Test Signup & Login & Fetch Monthly Data(see Debug.Log)")) {
			TestFetchStatData_Monthly();
		}
	}

	void TestFetchGlobalData(){
		System.TimeSpan ts = System.DateTime.Now - System.DateTime.UtcNow;
		// Hours is the whole-hour part of the local offset from UTC. For example, UTC+8 gives 8
		// and logs "Timezone: +8:00"; any minutes in the offset are dropped.
		Debug.Log(string.Format("Timezone: +{0:##}:00", ts.Hours));
		
		GeneralDataService generalDataService = new GeneralDataService(this);
		generalDataService.FetchGlobalData(
			delegate(ServiceResult result){
				Debug.Log("FetchGlobalData:" + result.ToString());
			}
		);
	}


	void TestSignup(){
		SignupService signupService = new SignupService(this);
		
		// Random.value is a float from 0 to 1, so each click builds a name such as
		// TestUser_0.4721, which is unlikely to repeat an earlier signup.
		string username = "TestUser_" + Random.value;
		string password = "123456";

		signupService.Signup(username, password, 
			delegate(ServiceResult result){
				Debug.Log("Signup a user:" + result.ToString());

				// Login is started inside the signup callback, so it runs only after signup has
				// answered. It runs whatever that answer says, and it reuses the captured username
				// and password.
				LoginService loginService = new LoginService(this);
				loginService.Login(username, password,
					delegate(ServiceResult loginResult){
						Debug.Log("Login the user:" + loginResult.ToString());
					}
				);
			}
		);
	}


	void TestSubmitScore(){
		SignupService signupService = new SignupService(this);
		
		string username = "TestUser_" + Random.value;
		string password = "123456";
		
		signupService.Signup(username, password, 
		                     delegate(ServiceResult result){
								LoginService loginService = new LoginService(this);
								loginService.Login(username, password,
								         delegate(ServiceResult loginResult){
											
											//---------------------------------------
											//-------Login sucessfully, then Use token to submit score
									       		string token = loginResult.Context.ToString();
												
												// The login result's Context is turned into the
												// token string, and every later submit and fetch in
												// this chain passes that token.
												SubmitDataService submitService = new SubmitDataService(this);
												submitService.SubmitScore(token, 7.8f, 
												       delegate(ServiceResult submitResult){
														Debug.Log("Submit result(1):" + submitResult.ToString());

														//Submit A socond score after first success
														submitService.SubmitScore(token, 7.2f, 
															delegate(ServiceResult submitResult2){
																Debug.Log("Submit result(2):" + submitResult2.ToString());
															}
														);

													}
												);
											//-------End of submit score
											//---------------------------------------
											
										}
									); 
							 }
		);
	}
	
	
	/// <summary>
	/// Follows the same chain as TestSubmitScore under a separate TestUser_for_stat_ name, then
	/// fetches the stored data points once both scores have been answered.
	/// </summary>
	void TestFetchStatData_Datum(){
		SignupService signupService = new SignupService(this);
		
		string username = "TestUser_for_stat_" + Random.value;
		string password = "123456";
		
		signupService.Signup(username, password, 
		                     delegate(ServiceResult result){
									LoginService loginService = new LoginService(this);
									loginService.Login(username, password,
									         delegate(ServiceResult loginResult){
									
											//---------------------------------------
											//-------Login sucessfully, then Submit score
									       		string token = loginResult.Context.ToString();
												
												SubmitDataService submitService = new SubmitDataService(this);
												submitService.SubmitScore(token, 7.8f, 
									     	    delegate(ServiceResult submitResult){
													Debug.Log("Submit result(1):" + submitResult.ToString());

													//Submit A socond score after first success
													submitService.SubmitScore(token, 7.2f, 
																delegate(ServiceResult submitResult2){
																	Debug.Log("Submit result(2):" + submitResult2.ToString());

													//---------------------------------------------------
													//Submit scores done, then fetch data
													StatService statServce = new StatService(this);
													// The query window runs from one day before the
													// current local time to one day after it; for
													// example, if it is now noon on the 10th, the window
													// runs from noon on the 9th to noon on the 11th.
													statServce.FetchDatum(token, System.DateTime.Now.AddDays(-1), System.DateTime.Now.AddDays(1),
															delegate(ServiceResult statResult){
																Debug.Log("Fetch datums:" + statResult.ToString());
															}
														);
													//-------End of fetch statistic data
													//---------------------------------------------------
													
																}
														);
											
												}
											);
											//-------End of submit score
											//---------------------------------------
											
										}
									); 
							 }
		);
	}	


	/// <summary>
	/// Follows the same signup, login and two-submit chain as the datum test, then asks for the
	/// daily averages of the current month.
	/// </summary>
	void TestFetchStatData_Daily(){
		SignupService signupService = new SignupService(this);
		
		string username = "TestUser_for_stat_" + Random.value;
		string password = "123456";
		
		signupService.Signup(username, password, 
		                     delegate(ServiceResult result){
									LoginService loginService = new LoginService(this);
									loginService.Login(username, password,
									         delegate(ServiceResult loginResult){
									
											//---------------------------------------
											//-------Login sucessfully, then Submit score
									       		string token = loginResult.Context.ToString();
												
												SubmitDataService submitService = new SubmitDataService(this);
												submitService.SubmitScore(token, 7.8f, 
									     	    delegate(ServiceResult submitResult){
													Debug.Log("Submit result(1):" + submitResult.ToString());

													//Submit A socond score after first success
													submitService.SubmitScore(token, 7.2f, 
																delegate(ServiceResult submitResult2){
																	Debug.Log("Submit result(2):" + submitResult2.ToString());

													//---------------------------------------------------
													//Submit scores done, then fetch data (Daily)
													StatService statServce = new StatService(this);
													// Only the current year and month are passed, so the
													// request covers the whole calendar month that
													// contains today.
													statServce.FetchDailyAverage(token, System.DateTime.Now.Year, System.DateTime.Now.Month,
															delegate(ServiceResult statResult){
																Debug.Log("Fetch daily (average)data in a month:" + statResult.ToString());
															}
														);
													//-------End of fetch statistic data
													//---------------------------------------------------
													
																}
														);
											
												}
											);
											//-------End of submit score
											//---------------------------------------
											
										}
									); 
							 }
		);
	}	

	/// <summary>
	/// Follows the same chain once more, then asks for the monthly averages of the current year.
	/// </summary>
	void TestFetchStatData_Monthly(){
		SignupService signupService = new SignupService(this);
		
		string username = "TestUser_for_stat_" + Random.value;
		string password = "123456";
		
		signupService.Signup(username, password, 
		                     delegate(ServiceResult result){
									LoginService loginService = new LoginService(this);
									loginService.Login(username, password,
									         delegate(ServiceResult loginResult){
									
											//---------------------------------------
											//-------Login sucessfully, then Submit score
									       		string token = loginResult.Context.ToString();
												
												SubmitDataService submitService = new SubmitDataService(this);
												submitService.SubmitScore(token, 7.8f, 
									     	    delegate(ServiceResult submitResult){
													Debug.Log("Submit result(1):" + submitResult.ToString());

													//Submit A socond score after first success
													submitService.SubmitScore(token, 7.2f, 
																delegate(ServiceResult submitResult2){
																	Debug.Log("Submit result(2):" + submitResult2.ToString());

													//---------------------------------------------------
													//Submit scores done, then fetch data (Monthly)
													StatService statServce = new StatService(this);
													// Only the current year is passed, so the request
													// covers every month of that year.
													statServce.FetchMonthlyAverage(token, System.DateTime.Now.Year, 
															delegate(ServiceResult statResult){
																Debug.Log("Fetch monthly (average)data in a year:" + statResult.ToString());
															}
														);
													//-------End of fetch statistic data
													//---------------------------------------------------
													
																}
														);
											
												}
											);
											//-------End of submit score
											//---------------------------------------
											
										}
									); 
							 }
		);
	}	
}
