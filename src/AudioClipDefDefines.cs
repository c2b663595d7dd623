/// <summary>
/// Binds 635 identifiers to fixed strings of four or five decimal digits, and holds no methods,
/// instance fields or other state. Each member is a public const, so it is implicitly static and
/// read through the class name. Its value is copied into any referencing code at compile time,
/// which means code built against an earlier value keeps that value until it is rebuilt. The
/// members run from the highest value at the top to the lowest at the bottom, strictly descending,
/// so no two identifiers share a value. Name suffixes and value order often disagree, so an
/// identifier's value must be read from its own line.
/// </summary>
public class AudioClipDefDefines {
/// <summary>
/// 22038 is the largest value in the class, so under the descending order any value above it
/// belongs above this line.
/// </summary>
public const string EBSTARS = "22038";
public const string EBSTICKERPLACED = "22037";
public const string EBSTICKERPICKUP = "22036";
public const string EBSPARKLE = "22035";
/// <summary>
/// The values are not contiguous: 22035 is followed by 22033, and no member has 22034. A lookup by
/// number can therefore miss even when that number falls inside the range this class spans.
/// </summary>
public const string BSPURCHASE = "22033";
/// <summary>
/// Here the suffix rises with the value: FDSLIDE2 is 22019 and FDSLIDE1 is 22018. The DSBUBBLE
/// entries a few lines below run the other way, so no single suffix-to-value rule holds across the
/// class.
/// </summary>
public const string FDSLIDE2 = "22019";
public const string FDSLIDE1 = "22018";
public const string FDELEVATORGEAR = "22012";
public const string FDELEVPANEL = "22011";
public const string FDELEVROPECREAK = "22010";
/// <summary>
/// The suffix counts opposite to the value: 1 is 21885, 2 is 21884 and 3 is 21883. Adding the
/// suffix to a base number would give the wrong member.
/// </summary>
public const string DSBUBBLE1 = "21885";
public const string DSBUBBLE2 = "21884";
public const string DSBUBBLE3 = "21883";
public const string SMCUPFILLPOPUP = "21862";
public const string SMFLAVORPOPUP = "21861";
/// <summary>
/// Only entries 3 to 5 of this family sit here, at 21857 to 21859. PWBALAFON1 and PWBALAFON2 are
/// far below at 19721 and 19722, because placement follows value rather than name.
/// </summary>
public const string PWBALAFON5 = "21859";
public const string PWBALAFON4 = "21858";
public const string PWBALAFON3 = "21857";
public const string SMFRUITWRONG = "21815";
public const string SMFRUITCORRECT = "21814";
public const string SMFRUITAPPEAR = "21813";
public const string SMENJOY = "21812";
public const string HCWHIPMARSHOPTION = "21713";
public const string HCWHIPCREAM = "21712";
public const string HCSTEAM = "21711";
/// <summary>
/// This family marks variants with an underscore suffix, while most other families append the digit
/// directly, as DSBUBBLE1 does. Both spellings are part of the identifiers and must be matched
/// exactly.
/// </summary>
public const string BPBEACHBALL_2 = "21701";
public const string BPBEACHBALL_1 = "21700";
public const string BPBOTSLIDE = "21699";
public const string BPSEAGULL_1 = "21698";
public const string BPSEAGULL_2 = "21697";
/// <summary>
/// START is 21696 and STOP is 21695, one below it, while the LP entry is 21692. Elsewhere a STOP
/// can sit above its START, so the pairing offset cannot be assumed.
/// </summary>
public const string BPRAINBOWSTART = "21696";
public const string BPRAINBOWSTOP = "21695";
public const string BPTOPSLIDE = "21694";
public const string BPMIDSLIDE = "21693";
public const string BPRAINBOWLP = "21692";
public const string THTAPBOXESPOPUP = "21252";
/// <summary>
/// The number inside each name does not track its value: 15 is 21189, 10 is 21188 and 5 is 21185.
/// Sorting these members by the number in the name gives a different order from sorting by value.
/// </summary>
public const string THPLUS15GEMS = "21189";
public const string THPLUS10GEMS = "21188";
public const string THCHESTOPEN = "21187";
public const string THGREATJOB = "21186";
public const string THPLUS5GEMS = "21185";
/// <summary>
/// AVATARBUNNY2 is 21184, while AVATARBUNNY is 17197 near the bottom half of the class. A name with
/// an added digit is a separate member with an unrelated value, not an offset from the plain name.
/// </summary>
public const string AVATARBUNNY2 = "21184";
public const string AVATARWOLF2 = "21183";
public const string AVATARMONKEY2 = "21182";
public const string BLFOUNTAINLP = "21155";
public const string MSPHEASANT2 = "21153";
public const string MSPHEASANT = "21152";
public const string WINDCLOUDS = "21133";
public const string WATERFALLLRGELP = "21130";
public const string JBONUSCHNCEPOPUP = "21121";
public const string JCHESTOPENSAPPHIRES = "21120";
public const string JWATCHERSURPRISE2 = "21119";
public const string JDIRTREMOVED2 = "21118";
public const string JDIRTREMOVED3 = "21117";
public const string JCHESTOPENITEM = "21116";
public const string JCHESTDISCOVERED = "21115";
public const string JJOURNEYFAILED = "21114";
public const string JCHESTOPENGEMS = "21113";
public const string JAVATRMOVE2 = "21112";
public const string JDIRTREMOVED1 = "21111";
public const string JAVATRMOVE1 = "21110";
public const string JWATCHERSURPRISE1 = "21109";
public const string JOURNEYSAMBLP = "21108";
public const string TRADESUCCESS = "21092";
public const string TRADEREQUEST = "21091";
public const string TRADEDETAILS = "21090";
public const string TRADEDECLINE = "21089";
public const string MSSASQUATCH = "20984";
public const string JOURNEYICONPOP1 = "20982";
public const string JOURNEYICONPOP2 = "20981";
public const string DENLOCKOPEN = "20974";
public const string DENLOCKCLOSE = "20973";
public const string MCFIREWORKS = "20968";
public const string JAGTRASH = "20950";
public const string PHOTOGROW = "20948";
public const string PVPOPTIONSOPEN = "20946";
public const string FGFIREWORKS = "20940";
/// <summary>
/// Regular and SMALL variants are interleaved by value: 2 is 20662, SMALL1 is 20661, 1 is 20660,
/// SMALL2 is 20659 and 3 is 20658. Grouping them by kind has to go by name, not by a value range.
/// </summary>
public const string MSWATERSQUIRT2 = "20662";
public const string MSWATERSQUIRTSMALL1 = "20661";
public const string MSWATERSQUIRT1 = "20660";
public const string MSWATERSQUIRTSMALL2 = "20659";
public const string MSWATERSQUIRT3 = "20658";
public const string MCCUBEROTATE = "20635";
public const string MCCUBESPAWN = "20634";
public const string QUITGAME = "20632";
public const string FGHOWTOPLAY = "20628";
public const string PBHOWTOPLAY = "20627";
public const string MCHOWTOPLAY = "20626";
public const string MSHOTSPRING = "20605";
public const string THEATERREELLP = "20600";
public const string TCBUTTONPRESS = "20592";
public const string TCPAYTOPLAY = "20591";
public const string POPCORNLP = "20583";
public const string BLENDERLP = "20582";
public const string LAVA = "20568";
public const string CAMPFIRELP = "20566";
/// <summary>
/// SFCAMPFIRESTOP (20565) is above SFCAMPFIRESTART (20563), and CAMPFIRELP (20566) is above both.
/// SFCAMPFIRE is a separate member at 17671.
/// </summary>
public const string SFCAMPFIRESTOP = "20565";
public const string SFCAMPFIRESTART = "20563";
public const string WINDDUSTY = "20559";
/// <summary>
/// DREAMYHEARTSSTOP is 20543 and DREAMYHEARTSLP is 20541, two apart, and 20542 has no member.
/// </summary>
public const string DREAMYHEARTSSTOP = "20543";
public const string DREAMYHEARTSLP = "20541";
public const string WINDGRASS = "20507";
public const string SPRINKLERLP = "20506";
public const string LADYBUGLP = "20497";
public const string FGYOUWIN = "20488";
public const string FGNICETRY = "20487";
/// <summary>
/// BUTTON3 is 20484, while BUTTON1 and BUTTON2 are 17906 and 17907. Numbered names are not
/// guaranteed to sit next to each other in value.
/// </summary>
public const string BUTTON3 = "20484";
public const string MGROUNDRESULT = "20479";
public const string MGFUNFACT = "20478";
/// <summary>
/// MCCOUNTDOWNGO (20428) is one above MCCOUNTDOWN (20427). Because these are const, either can
/// appear directly as a case label in a switch over a string.
/// </summary>
public const string MCCOUNTDOWNGO = "20428";
public const string MCCOUNTDOWN = "20427";
public const string PRSHOCK = "20363";
public const string ZTMOUSE2 = "20358";
public const string ZTMOUSE1 = "20357";
public const string MCCUBEEXPLO1 = "20217";
public const string MCCUBEEXPLO2 = "20216";
public const string PRMAGICSYMBOL = "20215";
public const string PRPROTOLP = "20214";
public const string PNCARDFLIPBACK = "20212";
public const string PNCARDFLIP = "20211";
/// <summary>
/// The six FGBUGDIVET members span 20194 to 20201 in scrambled order: 1 is 20197, 2 is 20195, 3 is
/// 20194, 4 is 20201, 5 is 20198 and 6 is 20199. An array indexed by suffix has to list each member
/// by name.
/// </summary>
public const string FGBUGDIVET4 = "20201";
public const string FGPLAYERTURN = "20200";
public const string FGBUGDIVET6 = "20199";
public const string FGBUGDIVET5 = "20198";
public const string FGBUGDIVET1 = "20197";
public const string FGTURNSTINGER = "20196";
public const string FGBUGDIVET2 = "20195";
public const string FGBUGDIVET3 = "20194";
public const string FGLADYBUGLP = "19990";
public const string FGLADYBUGBNCEUP = "19989";
public const string FGLADYBUGVICTRYHOP = "19988";
public const string FGLADYBUGAPPEAR = "19985";
public const string FGCHANNELSELECT = "19984";
public const string FGLADYBUGJUMP = "19982";
public const string MCPOINTPLAYER = "19968";
public const string MCMATCHEND = "19967";
public const string MCPOINTOPPOENT = "19966";
public const string MCAMBIENCE = "19929";
public const string MCCUBESELECT = "19928";
public const string MCCUBEPULSATE = "19927";
public const string ZTLITTLEPHNTMELECLP = "19895";
public const string NPEYARROW = "19890";
public const string NPEYRING = "19889";
public const string NPEPOPUPPECK = "19888";
public const string ZTLITTLEPHNTM = "19841";
public const string ZTSTONESTATUESLP = "19840";
/// <summary>
/// The EB book entries mix page-turn directions: the RGHT members count down from 1 at 19826 to 3
/// at 19824. The LEFT members place 3 at 19821, 2 at 19819 and 1 at 19816, with unrelated entries
/// between them.
/// </summary>
public const string EBBOOKOPEN = "19827";
public const string EBTURNPGERGHT1 = "19826";
public const string EBTURNPGERGHT2 = "19825";
public const string EBTURNPGERGHT3 = "19824";
public const string EBPICPOPUP = "19823";
public const string EBBOOKOPENSTAB = "19822";
public const string EBTURNPGELEFT3 = "19821";
public const string EBBOOKCLOSE = "19820";
public const string EBTURNPGELEFT2 = "19819";
public const string EBPICAMB = "19818";
public const string EBBOOKCLOSESTAB = "19817";
public const string EBTURNPGELEFT1 = "19816";
public const string NPETREASURECHESTOPEN = "19810";
public const string NPETREASURECHESTAPPEAR = "19809";
public const string PRSLUDGEROLL = "19804";
public const string PRWATERROLL = "19803";
public const string PRWATCHERRISE = "19792";
public const string PRPURPLEFOGENTER = "19791";
public const string PRDISTANTWATCHERLP = "19790";
public const string PRPURPLEFOGLP = "19789";
public const string PRPURPLEFOGSTINGER = "19788";
public const string PRWATCHERLOWER = "19787";
public const string PRWATCHERPUNCH1 = "19786";
public const string PRWATCHERPUNCH2 = "19785";
public const string PRTREASURECHESTGEMS = "19782";
public const string PRFIREWORKYELLOW = "19776";
public const string PRHIGHSCORE = "19775";
/// <summary>
/// PRBATSQUISH1 is 19774, while 3 is 19767 and 2 is 19764. Values that are apart by more than one
/// still need no filler, since the class only names the values it uses.
/// </summary>
public const string PRBATSQUISH1 = "19774";
public const string PRFIREWORKRED = "19772";
public const string PRBATSQUISH3 = "19767";
public const string PRBATSQUISH2 = "19764";
public const string PRFIREWORKBLUE = "19763";
public const string JAGSTAMP = "19750";
public const string JAGCUSTIN = "19749";
public const string JAGCUSTOUT = "19748";
public const string JAGCOUNTER = "19747";
public const string JAGINBOXOPEN = "19746";
public const string JAGPICSELECT = "19745";
public const string JAGPICWIGGLE = "19744";
public const string JAGRECIEVED = "19743";
public const string PRBOOMSTRETCH = "19734";
public const string PRTUTORIALPOPUP = "19732";
public const string PRPLAYTOUCH = "19729";
public const string PRMUSFAIL = "19727";
public const string GREENCHECK = "19724";
public const string PWBALAFON2 = "19722";
public const string PWBALAFON1 = "19721";
public const string PRINTROLP = "19717";
public const string PRNEARFAILLP = "19716";
public const string PRNEARFAILSTINGER = "19715";
/// <summary>
/// These 23 lines hold every value from 19682 down to 19660 without a gap. Their suffixes, such as
/// 08, 07B and 11C, appear in no order that follows the value.
/// </summary>
public const string NPEDSHORT08 = "19682";
public const string NPEDSHORT07B = "19681";
public const string NPEDSTANDRD04 = "19680";
public const string NPEDSHORT11B = "19679";
public const string NPEDSHORT10A = "19678";
public const string NPEDSTANDRD10 = "19677";
public const string NPEDSHORT01A = "19676";
public const string NPEDSHORT12A = "19675";
public const string NPEDSTANDRD09 = "19674";
public const string NPEDSHORT02A = "19673";
public const string NPEDSHORT02B = "19672";
public const string NPEDSHORT05 = "19671";
public const string NPEDSTANDRD14 = "19670";
public const string NPEDSHORT12B = "19669";
public const string NPEDSHORT01B = "19668";
public const string NPEDSHORT07A = "19667";
public const string NPEDSHORT04 = "19666";
public const string NPEDSHORT09 = "19665";
public const string NPEDSHORT10B = "19664";
public const string NPEDSHORT01C = "19663";
public const string NPEDSHORT11C = "19662";
public const string NPEDSHORT03 = "19661";
public const string NPEDSHORT11A = "19660";
public const string PECKAPPEAR = "19659";
public const string PRTUTORIALSUCCESS = "19642";
public const string PRTUTORIALLP = "19641";
public const string AVATARSWITCH = "19639";
public const string PRAVATARROLL = "19636";
public const string PRGO = "19633";
public const string PRPHNTMEYEIDLELP = "19618";
public const string PRPHNTMEYEGRABLP = "19617";
public const string PRPHNTMEYEBRIDGELP = "19616";
public const string PRAMBWIND = "19599";
public const string PRTREEWHIP = "19598";
public const string PRPHNTMVINEBREAK = "19597";
public const string PRBOOMSEEDIMP2 = "19583";
public const string PRPHANTOMWATCHERBLOCKLP = "19582";
public const string PRBOOMSEEDIMP3 = "19581";
public const string PRPROTOFLICK = "19580";
public const string PRBOOMSEEDTOSS1 = "19579";
public const string PRBOOMSEEDIMP1 = "19578";
public const string PRBOOMSEEDTOSS2 = "19577";
public const string PRPROTODEATH = "19576";
/// <summary>
/// These 21 lines take every value from 19071 down to 19051. The block then jumps to 19032, so
/// 19033 to 19050 have no member here.
/// </summary>
public const string PRBOOMSEED2 = "19071";
public const string PRTUMBLEWEED2 = "19070";
public const string PRBRIDGEDROPPED = "19069";
public const string PRBRIDGELOWER2 = "19068";
public const string PRBRIDGERAISE1 = "19067";
public const string PRCHCKPNTBALLOONS = "19066";
public const string PRSTREAMLP = "19065";
public const string PRTUMBLEWEED1 = "19064";
public const string PRLIGHTNINGLP = "19063";
public const string PRSLUDGEPIPELP = "19062";
public const string PRBRIDGERAISE2 = "19061";
public const string PRGOLP = "19060";
public const string PRTUMBLEWEED3 = "19059";
public const string PRROPECUT = "19058";
public const string PRTREASURECHESTOPEN = "19057";
public const string PRBOULDEREXPLO = "19056";
public const string PRPHNTMWATCHERLP = "19055";
public const string PRBRIDGELOWER1 = "19054";
public const string PRGEMCOUNTER = "19053";
public const string PRCHCKPNTCHEER = "19052";
public const string PRLIGHTNINGBOOST = "19051";
public const string PRBOOMSEEDPLUCK = "19032";
public const string PRBOOMSEED1 = "19031";
public const string FDPHNTMWATCHERLP = "18825";
public const string FDGAMEOVER = "18823";
public const string FDINTROSPLASH = "18822";
public const string FDESHOCK1 = "18799";
public const string FDESHOCK3 = "18798";
public const string FDESHOCK2 = "18797";
public const string FDSNOWIMP = "18791";
/// <summary>
/// STEAM1 to STEAM4 occupy 18775 to 18778, but in the order 4, 2, 3, 1 from the top. STEAM1 is the
/// lowest value and STEAM2 is not next to it.
/// </summary>
public const string STEAM4 = "18778";
public const string STEAM2 = "18777";
public const string STEAM3 = "18776";
public const string STEAM1 = "18775";
/// <summary>
/// The five colour-named FDGEM entries hold 18762 to 18766 consecutively, one each. The colour in
/// the name says nothing about which value it has.
/// </summary>
public const string FDGEMYELLOW = "18766";
public const string FDGEMBLUE = "18765";
public const string FDGEMPURPLE = "18764";
public const string FDGEMRED = "18763";
public const string FDGEMGREEN = "18762";
public const string FDSTINGERFAIL = "18759";
public const string FDWTCHERIMP = "18750";
public const string FDWTCHERDIRCHNGE = "18749";
public const string FDPHNTMSMALLDIRCHNGE = "18748";
public const string FDPHNTMLARGEDIRCHNGE = "18747";
public const string FDALLTIMEHIGHSCORE = "18741";
public const string FDDEATHSPIKEY = "18740";
public const string FDMETERMARKER = "18739";
public const string FDDEATHHEAVY = "18738";
public const string FDTOUCHSTART = "18737";
public const string ICEPONDFREEZE = "18630";
public const string ICEPONDCRACKS = "18629";
public const string BUDDYREQUESTSENT = "18281";
public const string BUDDYREQUESTACCEPTED = "18280";
public const string LETUSKNOWSKIP = "18267";
public const string LETUSKNOW = "18264";
public const string NEXTLVLBUTTON = "18146";
public const string UITOUCH = "18142";
public const string UIRELEASE = "18141";
public const string FPGEMBAGDROP = "18135";
public const string FROGS = "18133";
public const string CRAB3DOCKAPPEAR = "18132";
public const string CRAB2WALKAROUND = "18131";
public const string DENPANELOUT = "18117";
public const string DENPANELIN = "18116";
public const string PANELCUSTMIZEOUT = "18075";
public const string PANELCUSTMIZEIN = "18074";
public const string OFNEXTLVLBUTTON = "18069";
public const string OFOOPS = "18068";
public const string OFDIFFSELECT = "18067";
public const string OFGREATJOB = "18066";
public const string CHATBUBBLETEXT = "17972";
public const string CHATBUBBLEGROW = "17971";
public const string MAINHUDGEMEXIT = "17968";
public const string MAINHUDGEMENTER = "17967";
public const string ITEMREMOVED = "17962";
public const string ITEMPLACED = "17961";
public const string LOGINENTER = "17955";
public const string CREATENAMEEXIT = "17954";
public const string CREATENAMEENTER = "17951";
public const string BACKTOCHOOSEANIMAL = "17950";
public const string COLORSCHEMESELECT3 = "17945";
public const string COLORSCHEMESELECT1 = "17944";
public const string COLORSCHEMESELECT2 = "17943";
public const string MGFACTPOPUPOPEN = "17941";
public const string MGFACTPOPUPCLOSE = "17940";
public const string CAMBUTTONSCLOSE = "17939";
public const string CAMBUTTONSOPEN = "17938";
public const string MAINHUDENTER = "17932";
/// <summary>
/// Each START has a lower value than its STOP, but the distance varies: blue is 17924 to 17926 (2),
/// earned is 17917 to 17921 (4) and bonus is 17919 to 17928 (9). A STOP cannot be found by a fixed
/// offset from its START.
/// </summary>
public const string GEMBONUSSTOP = "17928";
public const string GEMTOTALBLUESTOP = "17926";
public const string GEMTOTALBLUESTART = "17924";
public const string GEMTOTALEARNEDSTOP = "17921";
public const string GEMBONUSSTART = "17919";
public const string GEMTOTALEARNEDSTART = "17917";
public const string NAMEGENERATORSELECT = "17910";
public const string NAMEGENERATORRANDOM = "17909";
public const string NAMEGENERATORENTER = "17908";
public const string BUTTON2 = "17907";
public const string BUTTON1 = "17906";
public const string NMBLUECHATSELECT = "17900";
public const string NMCHATROLL = "17899";
public const string NMCHATPOPUP = "17898";
public const string NMGREENCHATSELECT = "17897";
public const string LSDUSTCLOUD2 = "17874";
public const string LSDUSTCLOUD1 = "17873";
public const string LSARMAROLL = "17872";
public const string OFSTARSEXPLODE = "17829";
/// <summary>
/// The door entries interleave OPEN and SHUT across 17798 to 17806, with WINDSPHERE at 17802 in the
/// middle. A door's OPEN and SHUT values cannot be treated as a pair of neighbours.
/// </summary>
public const string DOORMEDIUMOPEN = "17806";
public const string DOORCHAINOPEN = "17805";
public const string DOORHEAVYSHUT = "17804";
public const string DOORLIGHTOPEN = "17803";
public const string WINDSPHERE = "17802";
public const string DOORCHAINSHUT = "17801";
public const string DOORMEDIUMSHUT = "17800";
public const string DOORHEAVYOPEN = "17799";
public const string DOORLIGHTSHUT = "17798";
public const string LSREADY = "17796";
public const string LSMUSINTRO = "17794";
public const string MAPZOOM = "17691";
public const string BUTTONGROW = "17690";
public const string POPUPJOYPAD = "17689";
public const string TORCHTIKILP = "17688";
public const string BUTTONSHRINK = "17687";
public const string FLAMEZIOSPHANTOM = "17686";
public const string OFGATEOPEN = "17677";
public const string CCSCORPION = "17675";
public const string FPGEMNEW = "17672";
public const string SFCAMPFIRE = "17671";
public const string FACTROLLLEFT = "17669";
public const string CCSNAKERATTLER = "17667";
public const string LSMUSLONGSHOTLP = "17631";
public const string LSENDSTAB = "17629";
public const string AVATARWOLF = "17615";
public const string AVATARFOX = "17614";
public const string CSDOLPHIN = "17593";
public const string DANCINGMIRA = "17592";
public const string OFGEMNEW = "17444";
public const string OFTILEDROP = "17443";
public const string OFBUCKETCRABDISAPP = "17442";
public const string OFTILEROTATE = "17441";
public const string OFWATERRELEASEVALVE = "17440";
public const string OFSTINGERFAIL = "17439";
public const string OFBUCKETCRABGEMS = "17438";
public const string OFTILELIFT = "17437";
public const string OFSTINGERSUCCESS = "17436";
public const string OFWATERLP = "17435";
public const string OFBUCKETCRABAPP = "17434";
/// <summary>
/// LSCRASHIMP values are 3 at 17414, 4 at 17413, 1 at 17410, 2 at 17407 and 5 at 17406. Gem-meter
/// entries sit between them, so the five do not form a block.
/// </summary>
public const string LSCRASHIMP3 = "17414";
public const string LSCRASHIMP4 = "17413";
public const string LSGEMMETER = "17412";
public const string LSGEMMETERDISAPP = "17411";
public const string LSCRASHIMP1 = "17410";
public const string LSGEMMETERAPP = "17409";
public const string LSGEMMETERFULL = "17408";
public const string LSCRASHIMP2 = "17407";
public const string LSCRASHIMP5 = "17406";
public const string RAINCLOUDEXIT = "17392";
public const string RAINCLOUDLP = "17391";
public const string PBSTANDUP = "17374";
public const string PBSELECTBUTTON = "17373";
public const string PBFIP = "17372";
public const string PBGO = "17361";
public const string PBMOTH = "17360";
public const string PBSPIDER = "17359";
public const string PBREADY = "17358";
public const string PBANT = "17357";
/// <summary>
/// PBAPPEAR1 to PBAPPEAR5 run 17349, 17351, 17340, 17348 and 17344. The LEAF and FLOWER variants at
/// 17347 and 17343 fall inside that spread.
/// </summary>
public const string PBAPPEAR2 = "17351";
public const string PBAPPEAR1 = "17349";
public const string PBAPPEAR4 = "17348";
public const string PBAPPEARLEAF = "17347";
public const string PBAPPEAR5 = "17344";
public const string PBAPPEARFLOWER = "17343";
public const string PBSTAREXPLODE = "17341";
public const string PBAPPEAR3 = "17340";
public const string UFO = "17333";
public const string PERISCOPE = "17332";
public const string SHARKLP2 = "17331";
public const string SHARKLP1 = "17330";
/// <summary>
/// CARPET is 1 at 17321, 2 at 17320, 3 at 17322 and 4 at 17323. The surface families near the
/// bottom of the class do not share this pattern, so the suffix order for one surface cannot be
/// copied to another.
/// </summary>
public const string FOOTSTEP_CARPET_4 = "17323";
public const string FOOTSTEP_CARPET_3 = "17322";
public const string FOOTSTEP_CARPET_1 = "17321";
public const string FOOTSTEP_CARPET_2 = "17320";
public const string AVATARTIGER = "17286";
public const string AVATARMONKEY = "17198";
public const string AVATARBUNNY = "17197";
public const string AVATARPANDA = "17196";
public const string AVATARSPAWN = "17195";
public const string ZIOSPHNTM2 = "17183";
public const string ZIOSPHNTM1 = "17182";
public const string ZIOSZAP1 = "17181";
public const string ZIOSZAP3 = "17180";
public const string ZIOSAMBPHNTMLP = "17179";
public const string ZIOSZAP2 = "17178";
public const string ZIOSPHNTM3 = "17177";
/// <summary>
/// The eight RED members fill 17153 to 17160 exactly, but 1 is 17155 and 2 is 17153. The eight
/// GREEN members below likewise fill 17116 to 17123 in another scrambled order.
/// </summary>
public const string LSGEMSRED5 = "17160";
public const string LSGEMSRED6 = "17159";
public const string LSGEMSRED3 = "17158";
public const string LSGEMSRED8 = "17157";
public const string LSGEMSRED7 = "17156";
public const string LSGEMSRED1 = "17155";
public const string LSGEMSRED4 = "17154";
public const string LSGEMSRED2 = "17153";
public const string LSGEMSGREEN5 = "17123";
public const string LSGEMSGREEN6 = "17122";
public const string LSGEMSGREEN2 = "17121";
public const string LSGEMSGREEN4 = "17120";
public const string LSGEMSGREEN1 = "17119";
public const string LSGEMSGREEN8 = "17118";
public const string LSGEMSGREEN3 = "17117";
public const string LSGEMSGREEN7 = "17116";
public const string FACTPHOTOOPEN = "17113";
public const string FACTPHOTOCLOSE = "17112";
public const string FACTPOPUPCLOSE = "17105";
public const string FACTPOPUP = "17103";
public const string LSGEMSCOUNTER = "17100";
public const string LSSTARSPLASH = "17099";
public const string COCOAMACHINELP = "16960";
public const string TEXTENTER = "16959";
public const string TEXTTYPE = "16958";
public const string FACTROLLEXIT = "16945";
public const string FACTROLLENTER = "16943";
/// <summary>
/// The values drop here from five digits (16943) to four (3773). As strings, an ordinal comparison
/// ranks "3773" after "17333" because '3' follows '1', so sorting by text does not reproduce the
/// descending numeric order. Values have to be parsed before they can be compared as numbers.
/// </summary>
public const string CRAB1APPEAR = "3773";
public const string CRMBLEROCKPASSSTOP = "3752";
public const string CRMBLEROCKPASSSTART = "3751";
public const string CRMBLEROCKPASSLP = "3750";
public const string BUTTONPOPUPCLOSE = "3195";
public const string RAINCLOUDENTER = "3194";
public const string BUTTONPOPUPOPEN = "3193";
public const string TCINSERTCOIN = "3129";
/// <summary>
/// From this line down to LSINTRO, 134 members cover every value from 1846 to 1713 with no gap. Any
/// new value inside that range would collide with an existing one.
/// </summary>
public const string LSCACTUSIMP = "1846";
public const string LSSTEAM1 = "1845";
public const string LSSTUMPIMP = "1844";
public const string LSSUPERMANOPEN = "1843";
public const string LSSNOWMANIMP = "1842";
public const string LSSTINGERFAIL = "1841";
public const string FPPLAYTIMETICKRED = "1840";
public const string FPPOPUPREADYSET = "1839";
public const string FPPLAYTIMETICK = "1838";
public const string FPPOPUPGAMEOVER = "1837";
/// <summary>
/// FPFALL mixes sizes by value: SMALL4 is 1836, SMALL1 is 1835, LARGE2 is 1833 and LARGE3 is 1827.
/// Member 1834 between them is FPPLAYERJOINSGAME, not part of the family.
/// </summary>
public const string FPFALLSMALL4 = "1836";
public const string FPFALLSMALL1 = "1835";
public const string FPPLAYERJOINSGAME = "1834";
public const string FPFALLLARGE2 = "1833";
public const string FPFALLLARGE1 = "1832";
public const string FPSTINGERDEATH = "1831";
public const string FPFALLLARGE4 = "1830";
public const string FPFALLSMALL2 = "1829";
public const string FPFALLSMALL3 = "1828";
public const string FPFALLLARGE3 = "1827";
public const string LSPASSBY2 = "1826";
public const string LSPASSBY1 = "1825";
public const string FPPOPUPGO = "1824";
public const string FPERUPTION = "1823";
public const string PBBUGSMALL1 = "1822";
public const string PBBUGSMALL2 = "1821";
public const string PBBUGSMALL3 = "1820";
public const string PBPLANTSIMP2 = "1819";
public const string PBBUGGOLDAWARD = "1818";
public const string PBPLANTSIMP1 = "1817";
public const string PBBALLOUT = "1816";
public const string PBBALLLAUNCH = "1815";
public const string PBSTINGERFAIL = "1814";
public const string PBWALLIMP = "1813";
public const string PBBUGGOLD = "1812";
public const string PBLEVELSELECTSLIDE = "1811";
public const string PBBUGBIG2 = "1810";
public const string PBBUGBIG4 = "1809";
public const string PBBUGBIG3 = "1808";
public const string PBBUGBIG1 = "1807";
/// <summary>
/// Six surfaces take four consecutive values each, counting up from suffix 1. For example DIRT is
/// 1783 to 1786, and SNOW tops the run at 1803 to 1806.
/// </summary>
public const string FOOTSTEP_SNOW_4 = "1806";
public const string FOOTSTEP_SNOW_3 = "1805";
public const string FOOTSTEP_SNOW_2 = "1804";
public const string FOOTSTEP_SNOW_1 = "1803";
public const string FOOTSTEP_GRASS_4 = "1802";
public const string FOOTSTEP_GRASS_3 = "1801";
public const string FOOTSTEP_GRASS_2 = "1800";
public const string FOOTSTEP_GRASS_1 = "1799";
public const string FOOTSTEP_WOOD_4 = "1798";
public const string FOOTSTEP_WOOD_3 = "1797";
public const string FOOTSTEP_WOOD_2 = "1796";
public const string FOOTSTEP_WOOD_1 = "1795";
public const string FOOTSTEP_WATER_4 = "1794";
public const string FOOTSTEP_WATER_3 = "1793";
public const string FOOTSTEP_WATER_2 = "1792";
public const string FOOTSTEP_WATER_1 = "1791";
public const string FOOTSTEP_ROCK_4 = "1790";
public const string FOOTSTEP_ROCK_3 = "1789";
public const string FOOTSTEP_ROCK_2 = "1788";
public const string FOOTSTEP_ROCK_1 = "1787";
public const string FOOTSTEP_DIRT_4 = "1786";
public const string FOOTSTEP_DIRT_3 = "1785";
public const string FOOTSTEP_DIRT_2 = "1784";
public const string FOOTSTEP_DIRT_1 = "1783";
public const string BUTTONSELECT = "1782";
public const string LEFTRIGHTARROW = "1781";
public const string BUTTONEXIT = "1780";
public const string BUTTONENTER = "1779";
public const string OCEANWAVESLP = "1778";
public const string WATERFALLSMLP = "1777";
public const string WATERFALLMEDLP = "1776";
public const string WATERBROOKELP = "1775";
public const string WATERSLIDELP = "1774";
public const string TORCH = "1773";
public const string GENTLESTREAM = "1772";
public const string ERIEWIND = "1771";
public const string CRABPOPUP = "1770";
public const string LENSFOCUS = "1769";
public const string CAMERAFLASH = "1768";
public const string SLIDECS2 = "1767";
public const string SLIDESAREPIA = "1766";
public const string SLIDESHIVEER = "1765";
public const string SLIDECS1 = "1764";
public const string SLIDECS3 = "1763";
/// <summary>
/// SAND and ROPE interleave within 1755 to 1762. SAND is 1 at 1756, 2 at 1762, 3 at 1755 and 4 at
/// 1758, and ROPE is 1 at 1760, 2 at 1761, 3 at 1759 and 4 at 1757. The four-adjacent-values
/// pattern of the block above does not hold here.
/// </summary>
public const string FOOTSTEP_SAND_2 = "1762";
public const string FOOTSTEP_ROPE_2 = "1761";
public const string FOOTSTEP_ROPE_1 = "1760";
public const string FOOTSTEP_ROPE_3 = "1759";
public const string FOOTSTEP_SAND_4 = "1758";
public const string FOOTSTEP_ROPE_4 = "1757";
public const string FOOTSTEP_SAND_1 = "1756";
public const string FOOTSTEP_SAND_3 = "1755";
public const string TCPOPUPGO = "1754";
public const string TCPOPUPWINNER = "1753";
public const string TCPOPUPGOODTRY = "1752";
public const string TCLOWER = "1751";
public const string TCRETRACT = "1750";
public const string TCITEMPICKUP = "1749";
public const string TCSERVO = "1748";
public const string TCDROPBUTTON = "1747";
public const string TCOPEN = "1746";
public const string TCPRIZE = "1745";
public const string TCCLOSE = "1744";
public const string HCLEVERPULL = "1743";
public const string HCPOWERON = "1742";
public const string LSBOUNCE2 = "1741";
public const string LSPRAIRIEDOG = "1740";
public const string LSBOUNCE1 = "1739";
public const string LSDIRTIMP1 = "1738";
public const string LSGEARSLP = "1737";
public const string LSDIRTIMP2 = "1736";
public const string LSLAUNCH = "1735";
public const string LSROLLINGSTOP = "1734";
public const string LSWINDLP = "1733";
public const string LSDIRTIMP3 = "1732";
public const string HCCUPOPTIONEXIT = "1731";
public const string HCLIGHTSRANDOMLP = "1730";
public const string HCBEVERAGEOPTION = "1729";
public const string HCCUPOPTIONENTER = "1728";
public const string HCCUPOPTIONZOOM = "1727";
public const string HCENJOY = "1726";
public const string HCCUPTRAYSELECT = "1725";
public const string HCMARSHMALLOW = "1724";
public const string HCBEVERAGEPOUR = "1723";
public const string HCLEVERRELEASE = "1722";
public const string HCBEVERAGESELECT = "1721";
public const string HCCUPTRAYROLLOVER = "1720";
public const string HCLIGHTSSEQUENCE = "1719";
public const string LSSUPERMANCLOSE = "1718";
public const string LSSTEAM2 = "1717";
public const string LSSWINGSHORTER = "1716";
public const string LSWONDERWOMAN = "1715";
public const string LSOUTRO = "1714";
public const string LSINTRO = "1713";
/// <summary>
/// The contiguous run ends at 1713 above, and this line resumes at 1709, so 1710 to 1712 have no
/// member.
/// </summary>
public const string LSSTINGERSUCCESS = "1709";
public const string LSSPRAY = "1708";
public const string FPPLAYTIMEUP = "1701";
public const string FPFLAMESMALL2 = "1700";
public const string FPDEATHLARGE4 = "1696";
public const string FPDEATHLARGE1 = "1695";
public const string FPDEATHSMALL1 = "1694";
public const string FPFLAMELARGE2 = "1690";
public const string FPDEATHLARGE3 = "1689";
public const string FPDEATHSMALL3 = "1688";
public const string FPDEATHSMALL2 = "1687";
public const string FPFLAMESMALL1 = "1683";
public const string FPDEATHSMALL4 = "1682";
public const string FPDEATHLARGE2 = "1681";
public const string BATS = "1678";
public const string SUBTABSELECT = "1677";
public const string FPFLAMELARGE1 = "1672";
public const string PBMETER = "1671";
public const string PBSTINGERSUCCESS = "1670";
public const string PBTEXTPOPUP = "1664";
public const string PBBUGGREEN = "1657";
/// <summary>
/// MUD takes 1644 to 1647 and ICE takes 1640 to 1643, each rising with its suffix like the surfaces
/// at 1783 to 1806. The two groups are not adjacent to the others in value.
/// </summary>
public const string FOOTSTEP_MUD_4 = "1647";
public const string FOOTSTEP_MUD_3 = "1646";
public const string FOOTSTEP_MUD_2 = "1645";
public const string FOOTSTEP_MUD_1 = "1644";
public const string FOOTSTEP_ICE_4 = "1643";
public const string FOOTSTEP_ICE_3 = "1642";
public const string FOOTSTEP_ICE_2 = "1641";
public const string FOOTSTEP_ICE_1 = "1640";
/// <summary>
/// PURCHASE (1617) and BSPURCHASE (22033, at the top) are separate members with unrelated values.
/// The shared word in their names does not link them.
/// </summary>
public const string PURCHASE = "1617";
public const string COLORSCHEMECLOSE = "1616";
/// <summary>
/// WOLF is 1614 and AVATARWOLF is 17615, two distinct members.
/// </summary>
public const string WOLF = "1614";
/// <summary>
/// 1613 is the smallest value in the class, so under the descending order any lower value belongs
/// after this line.
/// </summary>
public const string COLORSCHEMEOPEN = "1613";
}
