/*
 * Writes usage history messages at info level to a log4net logger, reached through the shared
 * static Instance.
 */
using log4net;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;

public class CognitiveServicesUsageHistoryHandler
{
    public static CognitiveServicesUsageHistoryHandler Instance = new();
    private static readonly ILog _logger = LogManager.GetLogger(typeof(CognitiveServicesUsageHistoryHandler));

    public void AddMessageToHistory(string message)
    {
        _logger.Info(message);
    }
}
