/*
 * Loads all twelve master tables from the shipped resources and checks that lookups by id, stage,
 * scene and target answer. It then walks every story span's event chain, and the script chain
 * behind each event, to its END. Both tests call LoadAll first, since the tables are static and
 * shared with the play tests.
 */
using System.Linq;
using Xunit;

public class MasterDataTests
{
	// The twelve loads of Main.Awake, from the resources shipped beside the game.
	static void LoadAll()
	{
		StageData.Masters = null; EventTextData.Masters = null; StoryScriptData.Masters = null;
		TextManageData.Masters = null; StoryCharData.Masters = null; RareCharData.Masters = null;
		FriendCharData.Masters = null; StageCharData.Masters = null; InitPositionData.Masters = null;
		TextData.Masters = null; ChibiCharData.Masters = null; SideStoryData.Masters = null;
		StageData.LoadMasters(); EventTextData.LoadMasters(); StoryScriptData.LoadMasters();
		TextManageData.LoadMasters(); StoryCharData.LoadMasters(); RareCharData.LoadMasters();
		FriendCharData.LoadMasters(); StageCharData.LoadMasters(); InitPositionData.LoadMasters();
		TextData.LoadMasters(); ChibiCharData.LoadMasters(); SideStoryData.LoadMasters();
	}

	[Fact]
	public void MastersLoadAndLookupsAnswer()
	{
		LoadAll();
		Assert.NotEmpty(RareCharData.Masters);
		Assert.NotEmpty(InitPositionData.Masters);
		Assert.NotEmpty(StoryCharData.Masters);
		Assert.NotEmpty(FriendCharData.Masters);
		Assert.Equal(1, TextManageData.MasterByID(0).stage);
		Assert.Equal(1, TextManageData.MasterByID(0).scene);
		for (int s = 1; s <= 11; s++)
		{
			// Every stage from 1 to 11 needs more than 6 points to clear, and each of its three
			// scenes has text entries.
			Assert.True(StageData.MasterByID(s).clearpoint > 6);
			Assert.NotEmpty(TextManageData.GetByStageAndScene(s, 1));
			Assert.NotEmpty(TextManageData.GetByStageAndScene(s, 2));
			Assert.NotEmpty(TextManageData.GetByStageAndScene(s, 3));
			// Every play-scene threshold of a stage lies below its clear point.
			Assert.All(TextManageData.GetByStageAndScene(s, 2), m => Assert.True(m.point < StageData.MasterByID(s).clearpoint));
			// Target 1's character id is the stage times ten plus one, e.g. 31 for stage 3.
			Assert.Equal(s * 10 + 1, StageCharData.GetCharId(s, 1).charId);
			Assert.True(ChibiCharData.GetCharIDByStageAndTarget(s, 0) >= 0);
			Assert.True(ChibiCharData.GetCharIDByStageAndTarget(s, 1) >= 0);
			// Target 2 gives ids 0 to 4, which the loop below checks for stages 10 and 11.
			Assert.InRange(ChibiCharData.GetCharIDByStageAndTarget(s, 2), 0, 4);
		}
		for (int c = 0; c < 5; c++)
		{
			Assert.NotNull(ChibiCharData.GetByStageAndCharIdAndTarget(10, c, 2));
			Assert.NotNull(ChibiCharData.GetByStageAndCharIdAndTarget(11, c, 2));
		}
		Assert.Single(SideStoryData.MasterByStageAndLoopCount(1, 0));
		Assert.Single(SideStoryData.MasterByStageAndLoopCount(9, 1));
		// GetNext steps along the chain: event 1101 is followed by 1102, and script 1130 by a
		// WAIT.
		Assert.Equal(1102, EventTextData.MasterByID(1101).GetNext().id);
		Assert.Equal(2, EventTextData.MasterByID(1103).faceList[1]);
		Assert.Equal("WAIT", StoryScriptData.MasterByID(1130).GetNext().command);
		foreach (int id in new[] { 4, 5, 6, 10, 11, 12, 13, 14, 35, 2000, 2010, 2020, 2030, 2040, 2050, 2060, 2101, 2102, 2200, 2201, 2207, 2400 })
			Assert.NotNull(TextData.MasterByID(id));
	}

	[Fact]
	public void EveryStoryChainReachesItsEnd()
	{
		LoadAll();
		// Only spans with a positive start have an event chain, and both of its ends must exist.
		foreach (TextManageData span in TextManageData.Masters.Where(m => m.start > 0))
		{
			EventTextData ev = EventTextData.MasterByID(span.start);
			Assert.NotNull(ev);
			Assert.NotNull(EventTextData.MasterByID(span.end));
			// The walk stops past the span's end id or when the chain runs out.
			for (; ev != null && ev.id <= span.end; ev = ev.GetNext())
			{
				if (ev.scriptId <= 0) continue;
				StoryScriptData ss = StoryScriptData.MasterByID(ev.scriptId);
				// Each script chain must reach END without a gap, and every target it names must
				// resolve for the span's stage.
				for (; ss.command != "END"; ss = ss.GetNext())
				{
					Assert.NotNull(StageCharData.GetCharId(span.stage, ss.target));
					// A PAUSE holds the story until an add-in moves on (Stage10Select's choice).
					if (ss.command == "PAUSE") Assert.Equal("ADDPREFAB_CENTER", StoryScriptData.MasterByID(ss.id - 1).command);
					Assert.NotNull(ss.GetNext());
				}
			}
		}
	}
}
