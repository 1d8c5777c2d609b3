/*
 * Drives the page for one examination body: it loads that body's papers from the core API, turns
 * each into a PaperItem with a lock state for the reader's current plan, and shows them through
 * plan chips and a name search. Navigation parameters set the body id and title. Each appearance
 * then reloads the papers only when the cached list is empty, and otherwise rebuilds it from the
 * last response so a plan change still updates the lock states. A failed load for a reader who is
 * not signed in switches the page to the sign-in prompt. _raw holds the server rows, _all holds
 * the mapped items, and Papers holds the filtered, sorted subset the view binds to.
 */
using System.Collections.ObjectModel;
using GalneZo.AppCore.Abstractions;
using GalneZo.AppCore.Localization;
using GalneZo.AppCore.Services;
using GalneZo.Client.Services.Interface.IntegrationServices.CoreApiService;
using GalneZo.Domain.Constant;
using GalneZo.Domain.Helper;
using GalneZo.Domain.Models.DatabaseModels.ExamProfileModels;
using GalneZo.Domain.Models.ServiceModels.ControllerServices.ExaminationControllerServiceModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace GalneZo.AppCore.ViewModels;

/// <summary>
/// Examination body.
///
/// The shared stack shows every paper; what the reader is SIGNED IN for is
/// which of them are theirs. So the anonymous persona gets this page with a
/// gentle sign-in prompt instead of the papers, and once they've signed in
/// the route bounces them back here to fetch.
///
/// The plan chips are built from the level ladder, but only the ones this
/// body actually has papers at: a row with one chip in it isn't a choice,
/// it's clutter.
/// </summary>
public sealed partial class ExamBodyViewModel : ViewModelBase
{
    /// <summary>The chip that shows everything.</summary>
    public const string AllPlans = "All";

    /// <summary>The chip for the free samples regardless of level.</summary>
    public const string FreeChip = "Free";

    /// <summary>
    /// Search is shown only when the body has more than this many papers, so with 10 or fewer the
    /// box is hidden.
    /// </summary>
    private const int SearchFromCount = 10;

    private readonly IExaminationsCoreApiService _exams;
    private readonly PlanService _plans;
    private readonly SessionService _session;
    private readonly INavigator _nav;
    /// <summary>
    /// Starts at 0 until ApplyParameters supplies an id; ChooseAsMyExamAsync treats zero or less as
    /// "no body yet".
    /// </summary>
    private long _bodyId;
    private readonly ExamProfiles _profiles;
    /// <summary>
    /// Optional: when null, HasLeaderboard only needs the reader to be signed in.
    /// </summary>
    private readonly FeatureFlags _features;
    /// <summary>
    /// Optional: when null, CanChooseAsMyExam is false and IsMyExam stays false.
    /// </summary>
    private readonly ExamCatalog _catalog;

    [ ObservableProperty ]
    public  partial  bool NeedsSignIn { get; set; }

    [ ObservableProperty ]
    public  partial  string Title { get; set; } = string.Empty;

    [ ObservableProperty ]
    public  partial  string Subtitle { get; set; } = string.Empty;

    [ ObservableProperty ]
    [ NotifyPropertyChangedFor ( nameof ( HasScaleText ) ) ]
    public  partial  string ScaleText { get; set; } = string.Empty;

    public  bool HasScaleText  =>  ScaleText  .  Length  >  0  ;

    [ ObservableProperty ]
    [ NotifyPropertyChangedFor ( nameof ( HasStarter ) ) ]
    public  partial  PaperItem? Starter { get; set; }

    public  bool HasStarter  =>  Starter is not null;

    [ ObservableProperty ]
    public  partial  string StarterMeta { get; set; } = string.Empty;

    [ ObservableProperty ]
    public  partial  bool ShowPlanChips { get; set; }

    [ ObservableProperty ]
    public  partial  bool ShowSearch { get; set; }

    [ ObservableProperty ]
    public  partial  string Query { get; set; } = string.Empty;

    [ ObservableProperty ]
    public  partial  bool IsEmpty { get; set; }

    [ ObservableProperty ]
    public  partial  string EmptyText { get; set; } = string.Empty;

    /// <summary>The reader's plan, so a locked paper can say what it needs.</summary>
    [ ObservableProperty ]
    public  partial  string? CurrentPlan { get; set; }

    /// <summary>
    /// Every mapped paper for the body, before chip and search filtering; an empty list is what
    /// makes ShowPapersAsync go back to the network.
    /// </summary>
    private  List < PaperItem >  _all  =  new ();

    public  ObservableCollection < PaperItem >  Papers  {  get  ;  }  =  new ();
    public  ObservableCollection < CategoryChip >  PlanChips  {  get  ;  }  =  new ();

    public ExamBodyViewModel(  IExaminationsCoreApiService exams  ,  PlanService plans  ,
        SessionService session  ,  INavigator nav  ,  ExamProfiles profiles  ,  FeatureFlags  ?  features  =  null  ,  ExamCatalog  ?  catalog  =  null  )
    {
        _catalog  =  catalog  ;
        _features  =  features  ;
        _profiles  =  profiles  ;
        _exams  =  exams  ;
        _plans  =  plans  ;
        _session  =  session  ;
        _nav  =  nav  ;
    }

    /// <summary>
    /// A different body id clears _all, so the next appearance fetches again instead of showing the
    /// previous body's papers. The same id keeps the cache. The title is replaced only when a name
    /// is passed; otherwise Rebuild fills it from the first row when it is empty.
    /// </summary>
    public  override  void ApplyParameters  (  IReadOnlyDictionary < string , object  ?>  parameters  )
    {
        if  (  parameters  .  TryGetValue  (  "examBodyId"  ,  out  object  ?  id  )  &&  id  is  long  bodyId  )
        {
            if  (  bodyId  !=  _bodyId  )
            {
                _bodyId  =  bodyId  ;
                _all  .  Clear  ();
            }
        }
        if  (  parameters  .  TryGetValue  (  "examBodyName"  ,  out  object  ?  name  )  &&  name  is  string  text  )
        {
            Title  =  text  ;
        }
    }

    /// <summary>
    /// Whether the reader has made this body their own.
    ///
    /// Read from the device, so it works on the anonymous persona too.
    /// </summary>
    [ ObservableProperty ]
    [ NotifyPropertyChangedFor ( nameof ( CanChooseAsMyExam ) ) ]
    public  partial  bool IsMyExam { get; set; }

    public  bool CanChooseAsMyExam  =>  _catalog  is  not  null  &&  !IsMyExam  ;

    [ RelayCommand ]
    private  async  Task ChooseAsMyExamAsync  ()
    {
        if  (  _catalog  is  null  ||  _bodyId  <=  0  )
        {
            return  ;
        }

        // The reader's signed-in state is passed along; IsMyExam follows the returned result
        // rather than being set to true straight away.
        bool  chosen  =  await _catalog  .  ChoosePreparingForAsync  (  _bodyId  ,  _session  .  IsSignedIn  );
        IsMyExam  =  chosen  ;

        if  (  !chosen  )
        {
            ErrorMessage  =  Loc  .  T  (  "Saved on this device, but we couldn't update your account. Check your connection and tap it again."  );
        }
    }

    [ ObservableProperty ]
    public  partial  bool HasLeaderboard { get; set; }

    [ RelayCommand ]
    private  Task OpenLeaderboardAsync  ()
    {
        Dictionary < string , object  ?>  parameters  =  new ();
        parameters  [  "examBodyId"  ]  =  _bodyId  ;
        parameters  [  "examBodyName"  ]  =  Title  ;
        return  _nav  .  GoToAsync  (  "leaderboard"  ,  parameters  );
    }

    /// <summary>
    /// NeedsSignIn is reset on every appearance, so a reader who has just signed in loses the
    /// prompt before the retry.
    /// </summary>
    public  override  async  Task OnAppearingAsync  ()
    {
        NeedsSignIn  =  false  ;
        // The leaderboard needs a signed-in reader and, when feature flags exist, the
        // "leaderboards" flag switched on.
        HasLeaderboard  =  _session  .  IsSignedIn  &&  ( _features  is  null  ||  _features  .  IsOn  (  "leaderboards"  ));

        ExamProfileModel  ?  profile  =  await _profiles  .  ForAsync  (  _bodyId  );
        ScaleText  =  ExamProfiles  .  ScaleSummary  (  profile  )  ??  string  .Empty;

        // True only when the body id stored on the device equals this body's id.
        IsMyExam  =  _catalog  is  not  null  &&  (  await _catalog  .  GetLocalPreparingForAsync  ()  ==  _bodyId  );

        await RunAsync  (  ShowPapersAsync  ,  Loc  .  T  (  "We couldn't load the papers. Check your connection and try again."  ));
    }

    private  async  Task ShowPapersAsync  ()
    {
        // The plan is read before mapping because ToItem computes IsLocked against CurrentPlan at
        // that moment.
        CurrentPlan  =  await _plans  .  GetCurrentPlanAsync  ();
        if  (  _all  .  Count  ==  0  )
        {
            try
            {
                // The exception filter catches the failure only for anonymous readers; for a
                // signed-in reader it propagates out to RunAsync.
                await LoadAsync  ();
            }
            catch  (  CatalogUnavailableException  )  when  (  !  _session  .  IsSignedIn  )
            {
                NeedsSignIn  =  true  ;
                Subtitle  =  string  .Empty  ;
            }
        }
        else
        {
            // With cached rows the network is skipped, and items are re-mapped so their locks
            // reflect a plan that changed while the page was away.
            Rebuild  ();
        }
    }

    [ RelayCommand ]
    private  Task RefreshAsync  ()
        =>  RunAsync  (
            async  () =>
            {
                // The plan is invalidated before it is re-read, and the papers always reload,
                // unlike an appearance. No sign-in fallback is applied here.
                _plans  .  Invalidate  ();
                CurrentPlan  =  await _plans  .  GetCurrentPlanAsync  ();
                await LoadAsync  ();
            },
            Loc  .  T  (  "We couldn't load the papers. Check your connection and try again."  ));

    private  async  Task LoadAsync  ()
    {
        GalneZo  .  Domain  .  Dtos  .  ServiceDtos  .  ControllerServiceDtos  .  ExaminationDto  .  GetAllExaminationResponseDto  ?  response  =  await _exams  .  GetAll  ( _bodyId  );
        // The load counts as successful only when ResponseCode is "00" and Response is not null. A
        // null response also fails this check through the null-conditional.
        if  (  response  ?.  ResponseCode  !=  "00"  ||  response  .  Response  is  null  )
        {
            // So anonymous gets the sign-in prompt rather than a
            // generic connection error for one body in the list.
            throw  new  CatalogUnavailableException  ();
        }

        // The rows are kept so later Rebuild calls can re-map them without another request.
        _raw  =  response  .  Response  ;
        Rebuild  ();
    }

    private  List < ExaminationAPIResponseModel >  _raw  =  new ();

    private  void  Rebuild  ()
    {
        _all  =  _raw  .  Select  (  ToItem  )  .  ToList  ();

        if  (  Title  .  Length  ==  0  )
        {
            Title  =  _raw  .  FirstOrDefault  ()  ?.  ExaminationBodyName  ?? Loc  .  T  (  "Exam"  );
        }

        int  freeCount  =  _all  .  Count  (  p  =>  p  .  IsFree  );
        // For example, 5 papers with 2 free gives "5 papers · 2 free", and 1 paper with none free
        // gives "1 paper".
        Subtitle  =  (  _all  .  Count  ==  1  ? Loc  .  T  (  "1 paper"  ) : Loc  .  F  (  "{0} papers"  ,  _all  .  Count  ))
            + (  freeCount  >  0  ? Loc  .  F  (  " · {0} free"  ,  freeCount  ) : string  .Empty  );

        // The starter is chosen only among free papers, using their name, time and question count;
        // StarterMeta is cleared when no starter is found.
        Starter  =  StarterPaper  .  Pick  (  _all  .  Where  (  p  =>  p  .  IsFree  )  ,  p  =>  p  .  Name  ,  p  =>  p  .  Time  ,  p  =>  p  .  Questions  );
        StarterMeta  =  Starter  is  null  ? string  .Empty  : Loc  .  F  (  "Free · {0}"  ,  Starter  .  Meta  );

        // Keep the chip the reader had, falling back to All if this body
        // doesn't have papers at that level.
        string  selected  =  PlanChips  .  FirstOrDefault  (  c  =>  c  .  IsSelected  )  ?.  Label  ??  AllPlans  ;

        // Chips are rebuilt from scratch on every Rebuild, so only the label of the previously
        // selected chip survives.
        PlanChips  .  Clear  ();
        List < string >  available  =  new () {  AllPlans  };
        if  (  _all  .  Any  (  p  =>  p  .  IsFree  ))
        {
            available  .  Add  (  FreeChip  );
        }

        // The tiers this body actually has papers at, each one from the
        // level the plan names.
        available  .  AddRange  (  PlanWording  .  Levels  .  Skip  ( 1 )  .  Where  (
            level  =>  _all  .  Any  (  p  =>  !  p  .  IsFree  &&  PlanWording  .  LevelForTier  (  p  .  ExaminationTeirId  )  ==  level  )));

        foreach  (  string  label  in  available  )
        {
            PlanChips  .  Add  (  new  CategoryChip  (  label  )
            {
                IsSelected  =  label  ==  selected
            });
        }

        // If the earlier label is no longer offered, the first chip, All, becomes the selected
        // one.
        if  (  !  PlanChips  .  Any  (  c  =>  c  .  IsSelected  ))
        {
            PlanChips  [ 0  ] .  IsSelected  =  true  ;
        }

        // More than two chips means at least two real choices besides All; for example All plus
        // Free alone gives 2 chips and the row stays hidden.
        ShowPlanChips  =  PlanChips  .  Count  >  2  ;
        ShowSearch  =  _all  .  Count  >  SearchFromCount  ;

        ApplyFilter  ();
    }

    private  PaperItem  ToItem  (  ExaminationAPIResponseModel  e  )
    {
        string  ?  plan  =  PlanService  .  RequiredPlan  (  e  .  ExaminationTeirId  );

        // The server's own count first; the examination's question count
        // is the fallback for a paper the server hasn't counted yet.
        int  questions  =  e  .  NumberOfQuestions  >  0  ? e  .  NumberOfQuestions  : e  .  NumberOfExaminationQuestions  ;

        string  ?  competition  =  null  ;
        // Competition text is set only when the flag is on and the names list has at least one
        // entry; the names are joined with ", ".
        if  (  e  .  hasActiveCompetition  &&  e  .  ActiveCompetition  is  {  Count  :  >  0  } names  )
        {
            competition  =  string  .Join  (  ", "  ,  names  );
        }

        // A null required plan marks the paper free and labels it with the localized Free chip
        // text. Paid papers name their plan, and the advanced tier is prefixed with "Advanced".
        return  new  PaperItem  (
            Id  :  e  .  Id  ,
            Name  :  e  .  Name  ?.  Trim  () ?? Loc  .  T  (  "Paper"  ),
            Meta  :  (  questions  == 1  ? Loc  .  T  (  "1 question"  ) : Loc  .  F  (  "{0} questions"  ,  questions  ))
                + " · " + FormatTime  (  e  .  Examtime  ),
            LevelText  :  plan  is  null  ? Loc  .  T  (  FreeChip  )
                :  e  .  ExaminationTeirId  ==  ExaminationTeirConstant  .  AdvancedExam
                    ? Loc  .  F  (  "Advanced · {0} plan"  ,  plan  )
                    : Loc  .  F  (  "{0} plan"  ,  plan  ),
            RequiredPlan  :  plan  ,
            IsFree  :  plan  ==  null  ,
            IsLocked  :  !  PlanService  .  Covers  (  CurrentPlan  ,  plan  ),
            CompetitionText  :  competition  ,
            ExaminationTeirId  :  e  .  ExaminationTeirId  ,
            Questions  :  questions  ,
            Time  :  e  .  Examtime  );
    }

    /// <summary>
    /// Zero or negative spans are "untimed". Under an hour, minutes are rounded, so 45.6 minutes
    /// gives "46 min". Otherwise the hours are truncated and the minutes component added: 90
    /// minutes gives "1 h 30 min" and 120 minutes gives "2 h".
    /// </summary>
    internal  static  string FormatTime  (  TimeSpan  t  )
    {
        if  (  t  <=  TimeSpan  .Zero  )
        {
            return "untimed"  ;
        }
        if  (  t  .  TotalMinutes  <  60  )
        {
            return Loc  .  F  (  "{0} min"  ,  (  int  )  Math  .  Round  (  t  .  TotalMinutes  ));
        }
        // A whole hour is "2 h", not "2 h 0 min".
        int  hours  =  (  int  ) t  .  TotalHours  ;
        return t  .  Minutes  ==  0  ? Loc  .  F  (  "{0} h"  ,  hours  ) : Loc  .  F  (  "{0} h {1} min"  ,  hours  ,  t  .  Minutes  );
    }

    [ RelayCommand ]
    private  void PickPlan  (  CategoryChip  chip  )
    {
        foreach  (  CategoryChip  candidate  in  PlanChips  )
        {
            // Selection uses reference identity, so only the tapped instance stays selected. A
            // chip that isn't in PlanChips leaves none selected, and ApplyFilter then treats the
            // filter as All.
            candidate  .  IsSelected  =  ReferenceEquals  (  candidate  ,  chip  );
        }
        ApplyFilter  ();
    }

    /// <summary>
    /// Called by the generated Query setter, so each keystroke refilters the list locally without a
    /// request.
    /// </summary>
    partial  void OnQueryChanged  (  string  value  )
        =>  ApplyFilter  ();

    internal  void ApplyFilter  ()
    {
        string plan  =  PlanChips  .  FirstOrDefault  (  c  =>  c  .  IsSelected  )  ?.  Label  ??  AllPlans  ;
        string  query  = Query  .  Trim  ();

        // The Free chip matches free papers only. A level chip matches papers that aren't free
        // whose tier maps to that label. The search is a case-insensitive substring match on the
        // trimmed query, and an empty query matches everything.
        IEnumerable < PaperItem > shown  =  _all  .  Where  (  p  =>
            (  plan  ==  AllPlans
                ||  (  plan  ==  FreeChip  ?  p  .  IsFree  :  !  p  .  IsFree  &&  PlanWording  .  LevelForTier  (  p  .  ExaminationTeirId  )  ==  plan  ))
            && (  query  .  Length  ==  0  ||  p  .  Name  .  Contains  (  query  ,  StringComparison  .  OrdinalIgnoreCase  )));

        Papers  .  Clear  ();
        // Sorted by tier id first, then by name ignoring case, so papers of the same tier sit
        // together alphabetically.
        foreach  (  PaperItem  paper  in  shown  .  OrderBy  (  p  =>  p  .  ExaminationTeirId  )  .  ThenBy  (
            p  =>  p  .  Name  ,  StringComparer  .  OrdinalIgnoreCase  ))
        {
            Papers  .  Add  (  paper  );
        }

        // The empty state shows only when filtering hid existing papers, not when the body has
        // none. EmptyText mentions the query whenever one was typed.
        IsEmpty  =  Papers  .  Count  ==  0  &&  _all  .  Count  >  0  ;
        EmptyText  =  query  .  Length  >  0
            ? Loc  .  F  (  "No paper matches “{0}”."  ,  query  )
            : Loc  .  T  (  "No papers at this level."  );
    }

    [ RelayCommand ]
    private  Task OpenPaperAsync  (  PaperItem  paper  )
    {
        // The body's name rides along so the paper page can name where
        // the reader came from without asking the network.
        Dictionary < string , object  ?>  parameters  =  new ();
        parameters  [  "examinationId"  ]  =  paper  .  Id  ;
        parameters  [  "examBodyId"  ]  =  _bodyId  ;
        parameters  [  "examBodyName"  ]  =  Title  ;
        // The PaperItem object itself is passed, along with its id.
        parameters  [  "paper"  ]  =  paper  ;
        return  _nav  .  GoToAsync  (  "paper"  ,  parameters  );
    }

    [ RelayCommand ]
    private  Task OpenStarterAsync  ()
        =>  Starter  is  not  null  ? OpenPaperAsync  (  Starter  ) : Task  .CompletedTask  ;

    [ RelayCommand ]
    private  Task BackAsync  ()
        =>  _nav  .  GoBackAsync  ();

    [ RelayCommand ]
    private  Task SignInAsync  ()
    {
        Dictionary < string , object  ?>  parameters  =  new ();
        // The return route brings the reader back to this page after signing in, where
        // OnAppearingAsync clears the prompt and tries the load again.
        parameters  [  "returnRoute"  ]  =  "exam-body"  ;
        parameters  [  "returnParameters"  ]  =  new  Dictionary < string , object  ?> {  [  "title"  ]  =  Title  };
        return  _nav  .  ShowModalAsync  (  "signin"  ,  parameters  );
    }
}
