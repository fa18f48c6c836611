/*
 * Runs the services scene's test buttons and reads their Success lines from the captured log, then
 * calls the signup, login and submit services directly to check that a taken name, a wrong
 * password and an unknown token fail.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	[Fact]
	public void EveryServiceTestReportsSuccess()
	{
		Scene.Open("services");
		string[] buttons = { "Test Fetch Global Data (see Debug.Log)", "Test Signup & Login (see Debug.Log)",
			"Test Signup & Login & Submit score (see Debug.Log)", "Test Signup & Login & Fetch Datum(see Debug.Log)",
			"Test Signup & Login & Fetch Daily Data(see Debug.Log)", "Test Signup & Login & Fetch Monthly Data(see Debug.Log)" };
		foreach (string button in buttons) Scene.Do("click \"" + button + "\"");

		// Only log lines holding "Success:" count; every one must say true, and each expected
		// prefix must appear.
		string[] results = Scene.Log.ToString().Split('\n').Where(l => l.Contains("Success:")).ToArray();
		Assert.All(results, r => Assert.Contains("Success:true", r));
		foreach (string prefix in new[] { "FetchGlobalData:", "Signup a user:", "Login the user:", "Submit result(1):", "Submit result(2):",
			"Fetch datums:", "Fetch daily (average)data in a month:", "Fetch monthly (average)data in a year:" })
			Assert.Contains(results, r => r.StartsWith(prefix));
		Assert.Equal(2, results.Count(r => r.StartsWith("FetchGlobalData:")));
		Assert.Equal(2, results.Count(r => r.StartsWith("Signup a user:")));
	}

	[Fact]
	public void TakenNameWrongPasswordAndUnknownTokenFail()
	{
		Scene.Open("services");
		MonoBehaviour owner = Scene.Get<TestServiceBroker>("Service Broker");
		var results = new List<ServiceResult>();
		// Random.value keeps the name new each run, so the first signup can succeed.
		string name = "taken" + Random.value;
		new SignupService(owner).Signup(name, "pw", r => results.Add(r));
		// Settling here registers the name before the repeat signup tries it.
		Example.Shell.Settle();
		new SignupService(owner).Signup(name, "other", r => results.Add(r));
		new LoginService(owner).Login(name, "wrong", r => results.Add(r));
		new SubmitDataService(owner).SubmitScore("no-such-token", 5f, r => results.Add(r));
		Example.Shell.Settle();

		// Results are compared in call order, one per service call.
		Assert.Equal(new[] { true, false, false, false }, results.Select(r => r.Success));
		Assert.All(results.Skip(1), r => Assert.NotEmpty(r.Describe));
	}
}
