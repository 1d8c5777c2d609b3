namespace GalneZo.Domain.ViewModels.AIModels;

public class AIInstructionViewModel { }

public class AIResultViewModel { }
