using PodoChallenge.Models;
using PodoChallenge.ViewModels;

namespace PodoChallenge.Tests
{
    [Collection("Server")]
    public class InitViewModelTests
    {
        [Fact]
        public async Task CreatedUserLogsInAndBadCredentialsAreTold()
        {
            ServerFixture.RegisterServices();
            var signUp = new InitViewModel { Username = "Eve", UserMail = "eve@podo.example", Password = "stride99", TeamID = "2" };
            var id = await signUp.CreateUser();

            var login = await new InitViewModel { UserMail = "eve@podo.example", Password = "stride99" }.LoginUser();
            Assert.Equal(LoginResponse.OK, login.LoginResponse);
            Assert.Equal(id, login.Participant.id.ToString());
            Assert.Equal("Bruxelles", login.Participant.siteName);

            Assert.Equal(LoginResponse.MAIL_ERR, (await new InitViewModel { UserMail = "nobody@podo.example", Password = "stride99" }.LoginUser()).LoginResponse);
            Assert.Equal(LoginResponse.PASSWORD_ERR, (await new InitViewModel { UserMail = "eve@podo.example", Password = "stride98" }.LoginUser()).LoginResponse);
        }
    }
}
