/*
 * A user access record mapped by CramTable with 78 numbered fields, 0 to 77, one per property and
 * no gaps. Most fields are strings holding screen, report, company, printer and override-level
 * settings; only SwitchToCompany and AutoLogOffMinutes are long. Every string property except Id
 * starts as an empty string, so a new instance has no null strings other than Id. It keeps its own
 * string Id and does not derive from BaseModel.
 */
namespace CalvaTra.DataModels.Users
{
  [CramTable("031")]
  public class UserCredential
  {
    /// <summary>
    /// Has no initializer, so unlike every other string here, Id is null until set.
    /// </summary>
    [CramField(0)] public string Id { get; set; }
    /// <summary>
    /// Screen access, save and delete at 1 to 3 are mirrored by the extended-screen trio at 4 to 6.
    /// </summary>
    [CramField(1)] public string ScreenAccess { get; set; } = "";
    [CramField(2)] public string ScreenSave { get; set; } = "";
    [CramField(3)] public string ScreenDelete { get; set; } = "";
    [CramField(4)] public string ExtendedScreenAccess { get; set; } = "";
    [CramField(5)] public string ExtendedScreenWrite { get; set; } = "";
    [CramField(6)] public string ExtendedScreenDelete { get; set; } = "";
    [CramField(7)] public string Printers { get; set; } = "";
    /// <summary>
    /// ReportScreen1 to ReportScreen9 take numbers 8 to 16, so ReportScreenN sits at N + 7; for
    /// example, ReportScreen5 is 12.
    /// </summary>
    [CramField(8)] public string ReportScreen1 { get; set; } = "";
    [CramField(9)] public string ReportScreen2 { get; set; } = "";
    [CramField(10)] public string ReportScreen3 { get; set; } = "";
    [CramField(11)] public string ReportScreen4 { get; set; } = "";
    [CramField(12)] public string ReportScreen5 { get; set; } = "";
    [CramField(13)] public string ReportScreen6 { get; set; } = "";
    [CramField(14)] public string ReportScreen7 { get; set; } = "";
    [CramField(15)] public string ReportScreen8 { get; set; } = "";
    [CramField(16)] public string ReportScreen9 { get; set; } = "";
    [CramField(17)] public string AllowedCompanyNumbers { get; set; } = "";
    [CramField(18)] public string ScreenDisplayDefault { get; set; } = "";
    /// <summary>
    /// AccessLevel0 to AccessLevel3 take numbers 19 to 22, with AccessLevelN at N + 19.
    /// </summary>
    [CramField(19)] public string AccessLevel0 { get; set; } = "";
    [CramField(20)] public string AccessLevel1 { get; set; } = "";
    [CramField(21)] public string AccessLevel2 { get; set; } = "";
    [CramField(22)] public string AccessLevel3 { get; set; } = "";
    [CramField(23)] public string DataFileName { get; set; } = "";
    /// <summary>
    /// A long, so it reads as 0 when unset rather than empty.
    /// </summary>
    [CramField(24)] public long SwitchToCompany { get; set; }
    [CramField(25)] public string SalesmanCode { get; set; } = "";
    [CramField(26)] public string DisableCOverride { get; set; } = "";
    /// <summary>
    /// Spare0 sits alone at 27, while Spare1 to Spare7 form the block 33 to 39.
    /// </summary>
    [CramField(27)] public string Spare0 { get; set; } = "";
    [CramField(28)] public string CheckLedgerAccess { get; set; } = "";
    [CramField(29)] public string RestrictBills { get; set; } = "";
    /// <summary>
    /// A long, so it is 0 when unset.
    /// </summary>
    [CramField(30)] public long AutoLogOffMinutes { get; set; }
    [CramField(31)] public string DefaultScreenskin { get; set; } = "";
    [CramField(32)] public string Password { get; set; } = "";
    [CramField(33)] public string Spare1 { get; set; } = "";
    [CramField(34)] public string Spare2 { get; set; } = "";
    [CramField(35)] public string Spare3 { get; set; } = "";
    [CramField(36)] public string Spare4 { get; set; } = "";
    [CramField(37)] public string Spare5 { get; set; } = "";
    [CramField(38)] public string Spare6 { get; set; } = "";
    [CramField(39)] public string Spare7 { get; set; } = "";
    /// <summary>
    /// Override levels run 0 to 9 and then A to Z, 36 properties at numbers 40 to 75. For example,
    /// level 9 is 49, A is 50 and Z is 75.
    /// </summary>
    [CramField(40)] public string OverridePasswordLevel0 { get; set; } = "";
    [CramField(41)] public string OverridePasswordLevel1 { get; set; } = "";
    [CramField(42)] public string OverridePasswordLevel2 { get; set; } = "";
    [CramField(43)] public string OverridePasswordLevel3 { get; set; } = "";
    [CramField(44)] public string OverridePasswordLevel4 { get; set; } = "";
    [CramField(45)] public string OverridePasswordLevel5 { get; set; } = "";
    [CramField(46)] public string OverridePasswordLevel6 { get; set; } = "";
    [CramField(47)] public string OverridePasswordLevel7 { get; set; } = "";
    [CramField(48)] public string OverridePasswordLevel8 { get; set; } = "";
    [CramField(49)] public string OverridePasswordLevel9 { get; set; } = "";
    [CramField(50)] public string OverridePasswordLevelA { get; set; } = "";
    [CramField(51)] public string OverridePasswordLevelB { get; set; } = "";
    [CramField(52)] public string OverridePasswordLevelC { get; set; } = "";
    [CramField(53)] public string OverridePasswordLevelD { get; set; } = "";
    [CramField(54)] public string OverridePasswordLevelE { get; set; } = "";
    [CramField(55)] public string OverridePasswordLevelF { get; set; } = "";
    [CramField(56)] public string OverridePasswordLevelG { get; set; } = "";
    [CramField(57)] public string OverridePasswordLevelH { get; set; } = "";
    [CramField(58)] public string OverridePasswordLevelI { get; set; } = "";
    [CramField(59)] public string OverridePasswordLevelJ { get; set; } = "";
    [CramField(60)] public string OverridePasswordLevelK { get; set; } = "";
    [CramField(61)] public string OverridePasswordLevelL { get; set; } = "";
    [CramField(62)] public string OverridePasswordLevelM { get; set; } = "";
    [CramField(63)] public string OverridePasswordLevelN { get; set; } = "";
    [CramField(64)] public string OverridePasswordLevelO { get; set; } = "";
    [CramField(65)] public string OverridePasswordLevelP { get; set; } = "";
    [CramField(66)] public string OverridePasswordLevelQ { get; set; } = "";
    [CramField(67)] public string OverridePasswordLevelR { get; set; } = "";
    [CramField(68)] public string OverridePasswordLevelS { get; set; } = "";
    [CramField(69)] public string OverridePasswordLevelT { get; set; } = "";
    [CramField(70)] public string OverridePasswordLevelU { get; set; } = "";
    [CramField(71)] public string OverridePasswordLevelV { get; set; } = "";
    [CramField(72)] public string OverridePasswordLevelW { get; set; } = "";
    [CramField(73)] public string OverridePasswordLevelX { get; set; } = "";
    [CramField(74)] public string OverridePasswordLevelY { get; set; } = "";
    [CramField(75)] public string OverridePasswordLevelZ { get; set; } = "";
    /// <summary>
    /// UserNumber and WebAccess close the layout at 76 and 77.
    /// </summary>
    [CramField(76)] public string UserNumber { get; set; } = "";
    [CramField(77)] public string WebAccess { get; set; } = "";
  }
}
