namespace GalneZo.Domain.Models.ExternalApiModels;

public class FlutterwaveRequestModel { }

public class FlutterwaveResponseModel { }

public class FlutterwaveResponseModelData { }

public class ExchangeRateApiResponseModel { }
