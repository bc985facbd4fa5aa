/*
 * Holds a campaign's list of scenarios, which starts out empty.
 */
using System.Collections.Generic;
using Call911.GameLogic;


public class Campaign{
	public List<Call911.GameLogic.Scenario> levelList = new List<Call911.GameLogic.Scenario>();
}
