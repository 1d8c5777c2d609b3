namespace GalneZo.Domain.Models.ServiceModels.ProcessServices.GoogleModels;

public class GooglePubSubDecompiledMessage { }
